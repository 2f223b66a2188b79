/*
 * Creates a mid-grey bitmap of the requested size and hands it to a WaterPanel. The window is
 * sized around the panel and the panel's timer is started straight away. The pause box turns that
 * timer off and on again, and the save button writes whatever the panel's bitmap holds at that
 * moment to a BMP file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PsFilters
{
	/// <summary>
	/// WaterEffectDlg 摘要：在 WaterPanel 上用鼠标制作水波置换图
	/// </summary>
	public class WaterEffectDlg : System.Windows.Forms.Form
	{
		private WaterPanel waterPanel1;
		private System.Windows.Forms.CheckBox cbPause;
		private System.Windows.Forms.Button btSave;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WaterEffectDlg(int width, int height)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// 灰色128的贴图表示没有位移
			Bitmap bm = new Bitmap(width, height);
			// new Bitmap throws ArgumentException when width or height is zero or negative, so bad
			// sizes fail before the window appears.
			Graphics g = Graphics.FromImage(bm);
			g.Clear(Color.FromArgb(128, 128, 128));
			g.Dispose();

			waterPanel1.Size = new Size(width, height);
			waterPanel1.Bitmap = bm;
			// The panel sits at x 8 and y 40, hence 16 extra width and 48 extra height. The
			// minimum of 200 keeps the button, which ends at x 192, visible: 300×200 gives
			// 316×248, and 100×100 gives 200×148.
			this.ClientSize = new Size(Math.Max(width + 16, 200), height + 48);
			waterPanel1.SetTimer(true);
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
			this.waterPanel1 = new PsFilters.WaterPanel();
			this.cbPause = new System.Windows.Forms.CheckBox();
			this.btSave = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbPause
			// 
			this.cbPause.Location = new System.Drawing.Point(8, 8);
			this.cbPause.Name = "cbPause";
			this.cbPause.Size = new System.Drawing.Size(80, 24);
			this.cbPause.TabIndex = 0;
			this.cbPause.Text = "暂停(&P)";
			this.cbPause.CheckedChanged += new System.EventHandler(this.cbPause_CheckedChanged);
			// 
			// btSave
			// 
			this.btSave.Location = new System.Drawing.Point(96, 8);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(96, 23);
			this.btSave.TabIndex = 1;
			this.btSave.Text = "存储(&S)";
			this.btSave.Click += new System.EventHandler(this.btSave_Click);
			// 
			// waterPanel1
			// 
			this.waterPanel1.Location = new System.Drawing.Point(8, 40);
			this.waterPanel1.Name = "waterPanel1";
			this.waterPanel1.TabIndex = 2;
			// 
			// WaterEffectDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.waterPanel1,
																		  this.btSave,
																		  this.cbPause});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "WaterEffectDlg";
			this.Text = "水波特效置换图";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Checking the box passes false and stops the timer; unchecking it passes true and
		/// restarts it.
		/// </summary>
		private void cbPause_CheckedChanged(object sender, System.EventArgs e)
		{
			// 暂停时保持当前的水波图案
			waterPanel1.SetTimer(!cbPause.Checked);
		}

		private void btSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "BMP(*.BMP)|*.bmp";
			// Cancelling the file dialog writes nothing.
			if(sfd.ShowDialog() == DialogResult.OK)
			{
				// The panel's bitmap keeps changing while the timer runs, so the file captures the
				// ripples as they are at the moment of the click.
				waterPanel1.Bitmap.Save(sfd.FileName, ImageFormat.Bmp);
			}
		}
	}
}
