/*
 * A fixed-size dialog that collects black and white input levels as text, starting at 0 and 255.
 * Both buttons carry a DialogResult, so clicking either closes the modal dialog with OK or Cancel.
 * The caller then reads InputBlack and InputWhite, which parse the boxes on every read.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PsFilters
{
	/// <summary>
	/// AdjustLevelDlg 摘要
	/// </summary>
	public class AdjustLevelDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox inputBlack;
		private System.Windows.Forms.TextBox inputWhite;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The controls are created only in InitializeComponent, so reading either property before
		/// construction finishes would touch null text boxes.
		/// </summary>
		public AdjustLevelDlg()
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
			// Nothing is ever added to components, so it stays null and only the base disposal
			// runs.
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
			this.inputBlack = new System.Windows.Forms.TextBox();
			this.inputWhite = new System.Windows.Forms.TextBox();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "输入黑场(&B)";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "输入白场(&W)";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// inputBlack
			// 
			this.inputBlack.Location = new System.Drawing.Point(104, 8);
			this.inputBlack.Name = "inputBlack";
			this.inputBlack.Size = new System.Drawing.Size(56, 21);
			this.inputBlack.TabIndex = 2;
			this.inputBlack.Text = "0";
			// 
			// inputWhite
			// 
			this.inputWhite.Location = new System.Drawing.Point(104, 40);
			this.inputWhite.Name = "inputWhite";
			this.inputWhite.Size = new System.Drawing.Size(56, 21);
			this.inputWhite.TabIndex = 3;
			this.inputWhite.Text = "255";
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(168, 8);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(96, 23);
			this.btOK.TabIndex = 4;
			this.btOK.Text = "好";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(168, 40);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(96, 23);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "取消";
			// 
			// AdjustLevelDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(274, 72);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btCancel,
																		  this.btOK,
																		  this.inputWhite,
																		  this.inputBlack,
																		  this.label2,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdjustLevelDlg";
			this.Text = "色阶";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 输入黑场，int.Parse 在文本为空或非数字时抛出 FormatException。
		/// </summary>
		public int InputBlack
		{
			get
			{
				return int.Parse(inputBlack.Text);
			}
		}
		/// <summary>
		/// This is parsed anew on each read, like InputBlack, so text too large for an int raises
		/// OverflowException.
		/// </summary>
		public int InputWhite
		{
			get
			{
				return int.Parse(inputWhite.Text);
			}
		}
	}
}
