/*
 * Modal dialog that gathers two whole-number scale values, typed as text and defaulting to 100,
 * and two either-or choices, each held by a pair of radio buttons. OK and Cancel close it through
 * their DialogResult. Callers set the four properties, show the dialog, then read the properties
 * back.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PsFilters
{
	/// <summary>
	/// DisplaceDlg 摘要
	/// </summary>
	public class DisplaceDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox multiplier_H;
		private System.Windows.Forms.TextBox multiplier_V;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton r1_Stretch;
		private System.Windows.Forms.RadioButton r1_Tiles;
		private System.Windows.Forms.RadioButton r2_Winding;
		private System.Windows.Forms.RadioButton r2_Repeat;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DisplaceDlg()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.multiplier_H = new System.Windows.Forms.TextBox();
			this.multiplier_V = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.r1_Tiles = new System.Windows.Forms.RadioButton();
			this.r1_Stretch = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.r2_Repeat = new System.Windows.Forms.RadioButton();
			this.r2_Winding = new System.Windows.Forms.RadioButton();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "水平比例(&H)";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "垂直比例(&V)";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// multiplier_H
			// 
			this.multiplier_H.Location = new System.Drawing.Point(104, 8);
			this.multiplier_H.Name = "multiplier_H";
			this.multiplier_H.Size = new System.Drawing.Size(56, 21);
			this.multiplier_H.TabIndex = 2;
			this.multiplier_H.Text = "100";
			// 
			// multiplier_V
			// 
			this.multiplier_V.Location = new System.Drawing.Point(104, 40);
			this.multiplier_V.Name = "multiplier_V";
			this.multiplier_V.Size = new System.Drawing.Size(56, 21);
			this.multiplier_V.TabIndex = 3;
			this.multiplier_V.Text = "100";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.r1_Tiles,
																					this.r1_Stretch});
			this.groupBox1.Location = new System.Drawing.Point(16, 72);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(144, 72);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "置换图：";
			// 
			// r1_Tiles
			// 
			this.r1_Tiles.Location = new System.Drawing.Point(16, 40);
			this.r1_Tiles.Name = "r1_Tiles";
			this.r1_Tiles.Size = new System.Drawing.Size(112, 24);
			this.r1_Tiles.TabIndex = 1;
			this.r1_Tiles.Text = "拼贴(&T)";
			// 
			// r1_Stretch
			// 
			this.r1_Stretch.Checked = true;
			this.r1_Stretch.Location = new System.Drawing.Point(16, 16);
			this.r1_Stretch.Name = "r1_Stretch";
			this.r1_Stretch.Size = new System.Drawing.Size(112, 24);
			this.r1_Stretch.TabIndex = 0;
			this.r1_Stretch.TabStop = true;
			this.r1_Stretch.Text = "伸展以适合(&S)";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.r2_Repeat,
																					this.r2_Winding});
			this.groupBox2.Location = new System.Drawing.Point(16, 152);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(144, 72);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "未定义区域：";
			// 
			// r2_Repeat
			// 
			this.r2_Repeat.Location = new System.Drawing.Point(8, 40);
			this.r2_Repeat.Name = "r2_Repeat";
			this.r2_Repeat.Size = new System.Drawing.Size(128, 24);
			this.r2_Repeat.TabIndex = 2;
			this.r2_Repeat.Text = "重复边缘象素(&R)";
			// 
			// r2_Winding
			// 
			this.r2_Winding.Checked = true;
			this.r2_Winding.Location = new System.Drawing.Point(8, 16);
			this.r2_Winding.Name = "r2_Winding";
			this.r2_Winding.Size = new System.Drawing.Size(96, 24);
			this.r2_Winding.TabIndex = 1;
			this.r2_Winding.TabStop = true;
			this.r2_Winding.Text = "折回(&W)";
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(168, 8);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(96, 23);
			this.btOK.TabIndex = 6;
			this.btOK.Text = "好";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(168, 40);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(96, 23);
			this.btCancel.TabIndex = 7;
			this.btCancel.Text = "取消";
			// 
			// DisplaceDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(274, 231);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btCancel,
																		  this.btOK,
																		  this.groupBox2,
																		  this.groupBox1,
																		  this.multiplier_V,
																		  this.multiplier_H,
																		  this.label2,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DisplaceDlg";
			this.Text = "置换";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// True when the stretch button is checked, and false when the tiles button is. The setter
		/// writes both buttons so the pair stays exclusive when set from code.
		/// </summary>
		public bool Stretch
		{
			get
			{
				return r1_Stretch.Checked;
			}
			set
			{
				r1_Stretch.Checked = value;
				r1_Tiles.Checked = !value;
			}
		}

		/// <summary>
		/// Same pattern: false means the winding button, which is the designer default.
		/// </summary>
		public bool Repeat
		{
			get
			{
				return r2_Repeat.Checked;
			}
			set
			{
				r2_Repeat.Checked = value;
				r2_Winding.Checked = !value;
			}
		}
		public int Multiplier_H
		{
			get
			{
				// Empty text, or text that is not a whole number within int range, makes int.Parse
				// throw here.
				return int.Parse(multiplier_H.Text);
			}
			set
			{
				multiplier_H.Text = value.ToString();
			}
		}
		public int Multiplier_V
		{
			get
			{
				return int.Parse(multiplier_V.Text);
			}
			set
			{
				multiplier_V.Text = value.ToString();
			}
		}
	}
}
