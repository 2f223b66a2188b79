/*
 * Edits a WaterPanel's brush radius with a track bar. It loads the panel's radius when constructed
 * and pushes every track bar change straight back into the panel, so the new radius takes effect
 * at once rather than on close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PsFilters
{
	/// <summary>
	/// RadiusDlg 摘要
	/// </summary>
	public class RadiusDlg : System.Windows.Forms.Form
	{
		private WaterPanel m_WaterPanel;
		private System.Windows.Forms.TrackBar tbRadius;
		private System.Windows.Forms.Label labelRadius;
		private System.Windows.Forms.Button btClose;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RadiusDlg(WaterPanel panel)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			// The panel is stored before Radius is set, so the ValueChanged handler writes a
			// clamped value back. For example, a panel radius of 150 becomes 100 on both sides.
			m_WaterPanel = panel;
			if(m_WaterPanel != null)
			{
				Radius = m_WaterPanel.Radius;
			}
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.tbRadius = new System.Windows.Forms.TrackBar();
			this.labelRadius = new System.Windows.Forms.Label();
			this.btClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.tbRadius)).BeginInit();
			this.SuspendLayout();
			// 
			// tbRadius
			// 
			this.tbRadius.LargeChange = 10;
			this.tbRadius.Location = new System.Drawing.Point(16, 16);
			this.tbRadius.Maximum = 100;
			this.tbRadius.Name = "tbRadius";
			this.tbRadius.Size = new System.Drawing.Size(168, 42);
			this.tbRadius.TabIndex = 0;
			this.tbRadius.TickFrequency = 5;
			this.tbRadius.Value = 20;
			this.tbRadius.ValueChanged += new System.EventHandler(this.tbRadius_ValueChanged);
			// 
			// labelRadius
			// 
			this.labelRadius.Location = new System.Drawing.Point(192, 16);
			this.labelRadius.Name = "labelRadius";
			this.labelRadius.Size = new System.Drawing.Size(24, 32);
			this.labelRadius.TabIndex = 1;
			this.labelRadius.Text = "20";
			this.labelRadius.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btClose
			// 
			this.btClose.Location = new System.Drawing.Point(8, 64);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(216, 24);
			this.btClose.TabIndex = 2;
			this.btClose.Text = "关闭";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// RadiusDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(232, 95);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btClose,
																		  this.labelRadius,
																		  this.tbRadius});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RadiusDlg";
			this.ShowInTaskbar = false;
			this.Text = "半径：";
			((System.ComponentModel.ISupportInitialize)(this.tbRadius)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void tbRadius_ValueChanged(object sender, System.EventArgs e)
		{
			labelRadius.Text = tbRadius.Value.ToString();
			// A null panel is allowed; the dialog then only updates its own label.
			if(m_WaterPanel != null) m_WaterPanel.Radius = tbRadius.Value;
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		public int Radius
		{
			get
			{
				return tbRadius.Value;
			}
			set
			{
				// Clamps to the track bar's range, 0 to 100 here, because assigning an
				// out-of-range Value to a TrackBar throws.
				if(value > tbRadius.Maximum) tbRadius.Value = tbRadius.Maximum;
				else if(value < tbRadius.Minimum) tbRadius.Value = tbRadius.Minimum;
				else tbRadius.Value = value;
				labelRadius.Text = tbRadius.Value.ToString();
			}
		}
	}
}
