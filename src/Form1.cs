/*
 * A Windows Forms image editor that keeps the current picture in pictureBox1 and changes it from
 * menu handlers. Opening and saving go through file dialogs, and the Filter and File menus enable
 * their items only while an image is shown. Displacement reads a second map image and fits it to
 * the picture by stretching or tiling. Each output pixel is then copied from a source pixel offset
 * by the map's red and green distance from 128, clamped or wrapped at the edges. Invert and level
 * adjustment rewrite the shown bitmap in place through LockBits pointers, while the watermarks
 * blend text or a colour-keyed image onto a copy of m_Bitmap.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PsFilters
{
	/// <summary>
	/// Form1 的摘要说明。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Replaced only by opening a file or generating the zoom map; the watermark handlers start
		/// from it, so a displaced result shown in the picture box is not their input.
		/// </summary>
		private System.Drawing.Bitmap m_Bitmap;

		/// <summary>
		/// Displacement settings that persist between uses: they seed DisplaceDlg and are
		/// overwritten only when it returns OK. b_Stretch picks stretching over tiling for the map,
		/// and b_Repeat picks edge clamping over wrapping.
		/// </summary>
		private bool b_Stretch = false;
		private bool b_Repeat = true;
		/// <summary>
		/// Percent scales for the horizontal and vertical offsets; 100 applies the map's offset
		/// unchanged.
		/// </summary>
		private int m_MultiplierH = 100;
		private int m_MultiplierV = 100;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFilter;
		private System.Windows.Forms.MenuItem menuDisplace;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuInvert;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuCreateZoomBM;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuAdjustLevel;
		private System.Windows.Forms.MenuItem mnCreateWaveBm;
		private System.Windows.Forms.MenuItem mnDrawWatermark;
		private System.Windows.Forms.MenuItem mnWatermark2;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The Filter menu's Popup handler is attached here, while the File menu's is attached in
		/// InitializeComponent.
		/// </summary>
		public Form1()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			m_MultiplierH = 100;
			m_MultiplierV = 100;

			// 根据图片情况显示不同的菜单项
			menuFilter.Popup += new EventHandler(menuFilter_Popup);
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
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuFilter = new System.Windows.Forms.MenuItem();
			this.menuDisplace = new System.Windows.Forms.MenuItem();
			this.menuInvert = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuCreateZoomBM = new System.Windows.Forms.MenuItem();
			this.mnCreateWaveBm = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuAdjustLevel = new System.Windows.Forms.MenuItem();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.mnDrawWatermark = new System.Windows.Forms.MenuItem();
			this.mnWatermark2 = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuFilter,
																					  this.menuItem1,
																					  this.menuItem2});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuOpen,
																					 this.menuSave,
																					 this.menuSaveAs});
			this.menuFile.Text = "文件(&F)";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 0;
			this.menuOpen.Text = "打开(&O)   Ctrl+O";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuSave
			// 
			this.menuSave.Index = 1;
			this.menuSave.Text = "存储(&S)  Ctrl+S";
			this.menuSave.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 2;
			this.menuSaveAs.Text = "存储为(&V)  Ctrl+Shift+S";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuFilter
			// 
			this.menuFilter.Index = 1;
			this.menuFilter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuDisplace,
																					   this.menuInvert,
																					   this.mnDrawWatermark,
																					   this.mnWatermark2});
			this.menuFilter.Text = "滤镜(&T)";
			// 
			// menuDisplace
			// 
			this.menuDisplace.Index = 0;
			this.menuDisplace.Text = "置换";
			this.menuDisplace.Click += new System.EventHandler(this.menuDisplace_Click);
			// 
			// menuInvert
			// 
			this.menuInvert.Index = 1;
			this.menuInvert.Text = "反相";
			this.menuInvert.Click += new System.EventHandler(this.menuInvert_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuCreateZoomBM,
																					  this.mnCreateWaveBm});
			this.menuItem1.Text = "生成";
			// 
			// menuCreateZoomBM
			// 
			this.menuCreateZoomBM.Index = 0;
			this.menuCreateZoomBM.Text = "无痕迹缩放置换图";
			this.menuCreateZoomBM.Click += new System.EventHandler(this.menuCreateZoomBM_Click);
			// 
			// mnCreateWaveBm
			// 
			this.mnCreateWaveBm.Index = 1;
			this.mnCreateWaveBm.Text = "水波特效置换图";
			this.mnCreateWaveBm.Click += new System.EventHandler(this.mnCreateWaveBm_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuAdjustLevel});
			this.menuItem2.Text = "图像";
			// 
			// menuAdjustLevel
			// 
			this.menuAdjustLevel.Index = 0;
			this.menuAdjustLevel.Text = "调整色阶";
			this.menuAdjustLevel.Click += new System.EventHandler(this.menuAdjustLevel_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(560, 413);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 391);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(560, 22);
			this.statusBar1.TabIndex = 1;
			this.statusBar1.Text = "statusBar1";
			// 
			// mnDrawWatermark
			// 
			this.mnDrawWatermark.Index = 2;
			this.mnDrawWatermark.Text = "绘制水印（文本）";
			this.mnDrawWatermark.Click += new System.EventHandler(this.mnDrawWatermark_Click);
			// 
			// mnWatermark2
			// 
			this.mnWatermark2.Index = 3;
			this.mnWatermark2.Text = "绘制水印（图片）";
			this.mnWatermark2.Click += new System.EventHandler(this.mnWatermark2_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(560, 413);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.pictureBox1);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "Form1";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// Settings come first and the map file second; cancelling either step returns before the
		/// picture is touched, and a cancelled settings dialog keeps the previous settings.
		/// </summary>
		private void menuDisplace_Click(object sender, System.EventArgs e)
		{
			DisplaceDlg dlg = new DisplaceDlg();
			dlg.Stretch = b_Stretch;
			dlg.Repeat = b_Repeat;
			dlg.Multiplier_H = m_MultiplierH;
			dlg.Multiplier_V = m_MultiplierV;
			
			if(dlg.ShowDialog() == DialogResult.OK)
			{
                b_Repeat = dlg.Repeat;
				b_Stretch = dlg.Stretch;
                m_MultiplierH = dlg.Multiplier_H;
                m_MultiplierV = dlg.Multiplier_V;
			}
			else
				return;
	
			//加载置换图
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "打开一个置换图";
			ofd.Filter = "BMP(*.BMP)|*.bmp|JEPG(*.JPG;*.JEPG)|*.jpg;*.jepg";
			
			Bitmap bm;
			if(ofd.ShowDialog() == DialogResult.OK)
			{
				try
				{
					bm = new Bitmap(ofd.FileName);
				}
				catch(Exception ex)
				{
					MessageBox.Show("打开图片失败！\n"+ex.Message);
					return;
				}
			}
			else
				return;

			//变形
			pictureBox1.Image = DisplaceUnsafe((Bitmap)pictureBox1.Image, bm);
			// The map can be released here because CreateCompatibleBitmap has already drawn it
			// into its own bitmap and the result is a new bitmap.
			bm.Dispose();
			pictureBox1.Invalidate();
		}

		/// <summary>
		/// FilterIndex is 1-based, so 2 preselects the JPEG entry.
		/// </summary>
		private void menuOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "打开";
			ofd.Filter = "BMP(*.BMP)|*.bmp|JEPG(*.JPG;*.JEPG)|*.jpg;*.jepg|所有文件(*.*)|*.*";
			ofd.FilterIndex = 2;
			
			if(ofd.ShowDialog() == DialogResult.OK)
			{
				// If the new file fails to load, m_Bitmap stays null while the picture box keeps
				// showing the previous image, so the watermark items then do nothing.
				if(m_Bitmap != null)
				{
					m_Bitmap = null;
				}
				try
				{
					m_Bitmap = new Bitmap(ofd.FileName);
					pictureBox1.Image = m_Bitmap;
				}
				catch(Exception ex)
				{
					MessageBox.Show("打开图片失败！\n"+ex.Message);
				}
					
			}
		}

		/// <summary>
		/// menuSave is wired to this same handler, so Save also asks for a file name.
		/// </summary>
		private void menuSaveAs_Click(object sender, System.EventArgs e)
		{
		    SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "BMP(*.BMP)|*.bmp|JEPG(*.JPG;*.JEPG)|*.jpg;*.jepg|所有文件(*.*)|*.*";
			if(sfd.ShowDialog() == DialogResult.OK)
			{
				switch(sfd.FilterIndex)
				{
					case 1:
						pictureBox1.Image.Save(sfd.FileName,ImageFormat.Bmp);
						break;
					case 2:
						pictureBox1.Image.Save(sfd.FileName,ImageFormat.Jpeg);
						break;
					// Index 3, the all-files entry, also writes BMP data whatever extension the
					// name has.
					default:
						pictureBox1.Image.Save(sfd.FileName,ImageFormat.Bmp);
						break;
				}
			}
		}

		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			// 有图片时才能存储
			if(pictureBox1.Image == null)
			{
				menuSave.Enabled = false;
				menuSaveAs.Enabled = false;
			}
			else
			{
				menuSave.Enabled = true;
				menuSaveAs.Enabled = true;
			}
		}

		private void menuFilter_Popup(object sender, System.EventArgs e)
		{
			// 有图片时才启用相应的菜单项
			if(pictureBox1.Image == null)
			{
				menuDisplace.Enabled = false;
				menuInvert.Enabled = false;
                mnDrawWatermark.Enabled = false;
                mnWatermark2.Enabled = false;
			}
			else 
			{
				menuDisplace.Enabled = true;
				menuInvert.Enabled = true;
                mnDrawWatermark.Enabled = true;
                mnWatermark2.Enabled = true;
			}
		}

		/// <summary>
		/// Locking as 24bpp makes each row Width*3 colour bytes followed by padding. nOffset skips
		/// that padding; for example, width 10 with stride 32 inverts 30 bytes and then skips 2.
		/// The edit is made in place on the shown bitmap, so no new image is assigned.
		/// </summary>
		private unsafe void menuInvert_Click(object sender, System.EventArgs e)
		{
			Bitmap bm = (Bitmap)pictureBox1.Image;
			BitmapData bmData = bm.LockBits(new Rectangle(0,0,bm.Width,bm.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);

			int stride = bmData.Stride;
			System.IntPtr Scan0 = bmData.Scan0;
			byte * p = (byte*)(void*)Scan0;
			
			int nOffset = stride - bm.Width*3;
			int lineLength = bm.Width*3;
			for(int y=0;y<bm.Height;++y)
			{
				for(int x=0;x<lineLength;++x)
				{
					*p = (byte)(255-*p);
					++p;
				}
				p += nOffset;
			}

			bm.UnlockBits(bmData);
			
			pictureBox1.Invalidate();
		}

		//使用指针调用非托管代码（unsafe）置换图像。
		private unsafe Bitmap DisplaceUnsafe(Bitmap bm1,Bitmap bm2)
		{
			// The output and the fitted map both have bm1's size and are locked as 24bpp, like
			// bm1, so one stride value indexes all three buffers.
			Bitmap bm = new Bitmap(bm1.Width,bm1.Height);
			Bitmap bm_t = CreateCompatibleBitmap(bm1,bm2);//获取与原图像大小相同的位图数据

			// 锁定位图数据
			BitmapData bmData1 = bm1.LockBits(new Rectangle(0,0,bm1.Width,bm1.Height),ImageLockMode.ReadOnly,PixelFormat.Format24bppRgb);
			BitmapData bmData2 = bm_t.LockBits(new Rectangle(0,0,bm_t.Width,bm_t.Height),ImageLockMode.ReadOnly,PixelFormat.Format24bppRgb);
			BitmapData bmData = bm.LockBits(new Rectangle(0,0,bm.Width,bm.Height),ImageLockMode.WriteOnly,PixelFormat.Format24bppRgb);
			
			int iStride = bmData1.Stride;

			IntPtr Scan0_1= bmData1.Scan0;
			IntPtr Scan0_2 = bmData2.Scan0;
			IntPtr Scan0 = bmData.Scan0;

			byte * p1 = (byte*)(void*)Scan0_1;
			byte * p2 = (byte*)(void*)Scan0_2;
			byte * p = (byte*)(void*)Scan0;
			
			int w = bm1.Width;
			int h = bm1.Height;
			int i,j,m,n,a,b;
			// Clamping example: w=100, i=90, red 200, multiplier 100 gives m=72 and a=162, which
			// becomes 99. Integer division truncates toward zero, so with multiplier 50 and red
			// 127 the offset is -50/100 = 0.
			if(b_Repeat)
			{
				for(j= 0;j<h;++j)
				{
					for(i=0;i<w;++i)
					{
						// m_MultiplierH is a percent, so 50 halves the offset. The red byte sits at
						// offset +2 because 24bpp rows are stored as B, G, R; 128 means no shift.
						m = m_MultiplierH * ( p2 [i*3+j*iStride+2] - 128) / 100;
						n = m_MultiplierV * ( p2 [i*3+j*iStride+1] - 128) / 100;
						a = i + m;
						b = j + n;
					
						if(a >w-1)
							a = w-1;
						else if (a<0)
							a = 0;				
						if(b>h-1)
							b = h-1;						
						else if (b<0)
							b = 0;	
						// 根据增量设置当前点的颜色	
						p[i*3+j*iStride] = p1[a*3+b*iStride];
						p[i*3+j*iStride+1] = p1[a*3+b*iStride+1];
						p[i*3+j*iStride+2] = p1[a*3+b*iStride+2];
					}
				}
			}
			else
			{
				for(j= 0;j<h;++j)
				{
					for(i=0;i<w;++i)
					{
						// The y offset uses the green byte at offset +1, with the same percent
						// scaling as x.
						m = m_MultiplierH * ( p2 [i*3+j*iStride+2] - 128) / 100;
						n = m_MultiplierV * ( p2 [i*3+j*iStride+1] - 128) / 100;
				
						a = i + m;
						b = j + n;
					
						// Wrapping uses a modulus: with w=100, a=162 becomes 62, a=-30 becomes
						// (100-30)%100 = 70, and a=-100 becomes (100-0)%100 = 0.
						if(a >w-1)	
							a = a % w;
						else if (a < 0)
							a = (w -(-a % w)) % w;
						if(b>h-1)	
							b = b % h;
						else if(b < 0)
							b = (h-(-b % h)) % h;
			
						p[i*3+j*iStride] = p1[a*3+b*iStride];
						p[i*3+j*iStride+1] = p1[a*3+b*iStride+1];
						p[i*3+j*iStride+2] = p1[a*3+b*iStride+2];
					}
				}
			}

			bm1.UnlockBits(bmData1);
			bm_t.UnlockBits(bmData2);
			bm.UnlockBits(bmData);

			return bm;
		}
		// 安全、低效地处理置换图像
		private Bitmap Displace(Bitmap bm1,Bitmap bm2)
		{
			// This is the same mapping as DisplaceUnsafe but uses GetPixel/SetPixel and a
			// column-major loop. The cast after the 0.01 multiply also truncates toward zero.
			Bitmap bm = new Bitmap(bm1.Width,bm1.Height);
			Bitmap bm_t = CreateCompatibleBitmap(bm1,bm2);

			int w = bm1.Width;
			int h = bm1.Height;
			int i,j,m,n,a,b;
			for(i = 0;i<w;++i)
			{
				for(j=0;j<h;++j)
				{
					// This scales with 0.01 in floating point, so m_MultiplierH = 50 halves the offset.
					m = (int)(m_MultiplierH * 0.01 * (bm_t.GetPixel(i,j).R - 128)); 
					n = (int)(m_MultiplierV * 0.01 * (bm_t.GetPixel(i,j).G - 128));
				
					a = i + m;
					b = j + n;
					
					if(b_Repeat)
					{
						if(a >w-1)
							a = w-1;
						else if (a<0)
							a = 0;
						
						if(b>h-1)
							b = h-1;
						
						else if (b<0)
							b = 0;	
					}
					else
					{
						// Wrapping here steps by w and w-1 rather than using a modulus, so results
						// can differ by a pixel from DisplaceUnsafe.
						while( a < 0)
							a = a + w;
						// For example, with w=100, a=150 becomes 51, while DisplaceUnsafe's
						// modulus gives 50.
						while ( a > w-1)
							a = a - (w-1) ;

						while ( b < 0)
							b = b + h;
						while ( b > h - 1)
							b = b - (h-1);
					}

					bm.SetPixel(i,j,bm1.GetPixel(a,b));
				}
			}
			return bm;
		}

		// 生成一幅大小跟要处理图片相同的置换图片
		private Bitmap CreateCompatibleBitmap(Bitmap bm1,Bitmap bm2)
		{
			// The result always has bm1's size, whichever of stretching or tiling fills it.
			int w = bm1.Width;
			int h = bm1.Height;
			Bitmap bm = new Bitmap(w,h);
			
			Graphics g = Graphics.FromImage(bm);

			if(b_Stretch)
				// 将置换图片拉伸到与目标图片大小相同
				g.DrawImage(bm2, new Rectangle(0,0,bm1.Width,bm1.Height), 0,0,bm2.Width,bm2.Height,GraphicsUnit.Pixel);
			else
			{
				// 将置换图片平铺到目标图片上去
				int w1 = bm1.Width/bm2.Width + 1;
				// One extra tile per axis makes the tiles cover the picture. For example, 300/128
				// = 2, so 3 tiles span 384 pixels, and drawing past the bitmap's edge is clipped.
				int h1 = bm1.Height/bm2.Height + 1;
				for(int i=0;i<w1;++i)
				{
					for(int j=0;j<h1;++j)
					{
						g.DrawImage(bm2,new Rectangle(bm2.Width * i,bm2.Height *j,bm2.Width,bm2.Height),0,0,bm2.Width,bm2.Height,GraphicsUnit.Pixel);
					}
				}
			}
			g.Dispose();

			return bm;
		}

		/// <summary>
		/// The generated map becomes both the shown image and m_Bitmap, so it can be saved and
		/// later loaded as a displacement map.
		/// </summary>
		private void menuCreateZoomBM_Click(object sender, System.EventArgs e)
		{
			m_Bitmap = CreateZoomBM();
			// 显示图片
			pictureBox1.Image = m_Bitmap;
			//重绘
			pictureBox1.Invalidate();
		}
		// 创建一张特殊地贴图使对他进行置换的图片产生缩放效果('无痕迹缩放')
		// 原理：置换图中每一点处的颜色偏离128的大小正比于该点到图片中心的距离
		// 置换图的高、宽参数最好相同，大小参数取5~8合适
		private Bitmap CreateZoomBM()
		{
			// The map is 356×356, with a 256-pixel centre (50..305) where red = 305-i falls from
			// 255 to 0 across x and green = 305-j falls across y. A 50-pixel border ramps both
			// channels back to 128, meaning no shift, at the outer edge. Every (i,j) falls in
			// exactly one branch. Blue is fixed at 255, and displacement reads only red and green.
			Bitmap bm = new Bitmap(356,356);
			int r,g;
			for(int i=0;i<356;++i)
			{
				r = 128;
				g = 128;
				for(int j=0;j<356;++j)
				{
					if(i<50&&j<50)
					{
						r = (int)(i*j*127/2500.0+128.0);
						g = (int)(i*j*127/2500.0+128.0);
					}
					else if(i<50 && j>49 && j<306)
					{
						// The left band starts at 128 when i=0; green at i=50 equals the centre's
						// 305-j, since 50*(177-j)/50+128 = 305-j.
						r = (int)(i*127/50.0+128.0);
						g = (int)(i*(305-j-128)/50.0+128.0);
					}
					else if(i>305 && j>49 && j<306)
					{
						// Example: i=306 gives -49*127/50+128 ≈ 3.5, truncated to 3, and i=355
						// gives 128.
						r = (int)((i-355)*127/50.0+128.0);
						g = (int)((355-i)*(305-j-128)/50.0+128.0);
					}
					else if(i>49 && i<306 && j<50)
					{
						r = (int)(j*(305-i-128)/50.0+128.0);
						g = (int)(j*127/50.0+128.0);
					}
					else if(i>49 && i<306 && j>305)
					{
						r = (int)((355-j)*(305-i-128)/50.0+128.0);
						g = (int)((j-355)*127/50.0+128.0);
					}
					else if(i>305&& j>305)
					{
						r = (int)((i-355)*(355-j)*127/2500.0+128.0);
						g = (int)((i-355)*(355-j)*127/2500.0+128.0);
					}
					else if(j>49 && j<306 &&i>49 && i<306)
					{
						r = 305-i;
						g = 305-j;
					}
					else if(i>305 && j<50)
					{
						r = (int)((i-355)*j*127/2500.0+128.0);
						g = (int)((355-i)*j*127/2500.0+128.0);
					}
					else if(i<50 && j>305)
					{
						r = (int)((355-j)*i*127/2500.0+128.0);
						g = (int)((j-355)*i*127/2500.0+128.0);
					}
					bm.SetPixel(i,j,System.Drawing.Color.FromArgb(r,g,255));
				}
			}
			return bm;
		}

		private unsafe void menuAdjustLevel_Click(object sender, System.EventArgs e)
		{
			// 显示对话框
			AdjustLevelDlg dlg = new AdjustLevelDlg();
			// The dialog appears even with no image, but the table is built and applied only when
			// it returns OK and an image is shown.
			if(dlg.ShowDialog() == DialogResult.OK && pictureBox1.Image != null)
			{
				int black = dlg.InputBlack;
				int white = dlg.InputWhite;
				// 黑场及以下为0，白场及以上为255，其间线性拉伸
				byte[] map = new byte[256];
				for(int v=0;v<256;++v)
					map[v] = (byte)(v <= black ? 0 : (v >= white ? 255 : (v - black) * 255 / (white - black)));

				Bitmap bm = (Bitmap)pictureBox1.Image;
				BitmapData bmData = bm.LockBits(new Rectangle(0,0,bm.Width,bm.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
				byte * p = (byte*)(void*)bmData.Scan0;
				// Indexing by stride visits only the Width*3 colour bytes of each row, applying
				// one table to the blue, green and red bytes alike.
				for(int y=0;y<bm.Height;++y)
					for(int x=0;x<bm.Width*3;++x)
						p[y*bmData.Stride + x] = map[p[y*bmData.Stride + x]];
				bm.UnlockBits(bmData);

				pictureBox1.Invalidate();
			}
		}

		private void mnCreateWaveBm_Click(object sender, System.EventArgs e)
		{
            // 设置参数
            NewWaterEffDlg dlg1 = new NewWaterEffDlg();
            // The wave map is built in a separate modeless window from the chosen size, and
            // nothing is returned to this form.
            if(dlg1.ShowDialog() == DialogResult.OK)
            {
			    // 根据尺寸生成水波贴图
                WaterEffectDlg dlg = new WaterEffectDlg(dlg1.BitmapWidth,dlg1.BitmapHeight);
                dlg.Show();
            }
		}

		// 绘制文本水印
		// Draw text watermark
		private unsafe System.Drawing.Bitmap DrawWatermark(System.Drawing.Image image, string text,System.Drawing.Font font,System.Drawing.Brush brush,int x, int y,double opacity)
		{
			// t weights the original pixel and opacity weights the overlay; for example, with 0.4,
			// original 200 and overlay 50 give 200*0.6 + 50*0.4 = 140.
			double t = 1 - opacity;
			System.Drawing.Bitmap bm = new System.Drawing.Bitmap(image);
			Graphics g = Graphics.FromImage(bm);
			SizeF sz = g.MeasureString(text,font);
			Bitmap bm_t = new Bitmap((int)sz.Width,(int)(sz.Height));
			Graphics g1 = Graphics.FromImage(bm_t);
			// The overlay is first filled with the picture region at (x,y), so after the text is
			// drawn, pixels away from the glyphs blend with a copy of themselves.
			g1.DrawImage(bm,0,0,new Rectangle(x,y,bm_t.Width,bm_t.Height),GraphicsUnit.Pixel);

			g1.DrawString(text,font,brush,0F,0F);
			g1.Dispose();
			g.Dispose();

			BitmapData bmData = bm.LockBits(new Rectangle(0,0,bm.Width,bm.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
			BitmapData bmData_t = bm_t.LockBits(new Rectangle(0,0,bm_t.Width,bm_t.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
			byte * p = (byte*)(void*)bmData.Scan0;
			byte * p_t = (byte*)(void*)bmData_t.Scan0;
			// Rows and columns are clipped so a watermark near the right or bottom edge writes
			// only inside the picture.
			int rows = Math.Min(bm_t.Height, bm.Height - y);
			int cols = Math.Min(bm_t.Width, bm.Width - x) * 3;
			for(int i=0;i<rows;++i)
			{
				for(int j=0;j<cols;++j)
				{
					// 常规alpha公式
					p[(i+y)*bmData.Stride + x*3 + j] = (byte)(p[(i+y)*bmData.Stride + x*3 + j] * t + opacity * ( p_t[i*bmData_t.Stride + j] ));
				}
			}
			
			bm.UnlockBits(bmData);
			bm_t.UnlockBits(bmData_t);

			return bm;
		}

		// 绘制图像水印
		// Draw image watermark
		private unsafe System.Drawing.Bitmap DrawWatermark(System.Drawing.Image image, System.Drawing.Bitmap wmImg, System.Drawing.Color key,int x, int y,double opacity)
		{
			double t = 1 - opacity;
			System.Drawing.Bitmap bm = new System.Drawing.Bitmap(image);

			// The overlay is sized to the watermark image and, as in the text overload, is first
			// filled with the picture region under it.
			Bitmap bm_t = new Bitmap(wmImg.Width,wmImg.Height);
			Graphics g1 = Graphics.FromImage(bm_t);

			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			// Pixels equal to the key are skipped when the watermark is drawn, so the copied
			// background stays there and those areas blend with themselves.
			attr.SetColorKey(key,key,ColorAdjustType.Bitmap);
			
			g1.DrawImage(bm,0,0,new Rectangle(x,y,bm_t.Width,bm_t.Height),GraphicsUnit.Pixel);

			g1.DrawImage(wmImg,new Rectangle(0,0,bm_t.Width,bm_t.Height),0,0,bm_t.Width,bm_t.Height,GraphicsUnit.Pixel,attr);
			// 尽量早释放
			g1.Dispose();

			BitmapData bmData = bm.LockBits(new Rectangle(0,0,bm.Width,bm.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
			BitmapData bmData_t = bm_t.LockBits(new Rectangle(0,0,bm_t.Width,bm_t.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
			
			byte * p = (byte*)(void*)bmData.Scan0;
			byte * p_t = (byte*)(void*)bmData_t.Scan0;

			int rows = Math.Min(bm_t.Height, bm.Height - y);
			int cols = Math.Min(bm_t.Width, bm.Width - x) * 3;
			for(int i=0;i<rows;++i)
			{
				for(int j=0;j<cols;++j)
				{  
					p[(i+y)*bmData.Stride + x*3 + j] = (byte)(p[(i+y)*bmData.Stride + x*3 + j] * t + opacity * ( p_t[i*bmData_t.Stride + j] ));
				}
			}
			
			bm.UnlockBits(bmData);
			bm_t.UnlockBits(bmData_t);

			return bm;
		}

		private void mnDrawWatermark_Click(object sender, System.EventArgs e)
		{
			if(m_Bitmap != null)
			{
				// The text, font, red brush, position (5,15) and opacity 0.4 are fixed here rather
				// than taken from a dialog.
				Bitmap bm = 
					DrawWatermark(m_Bitmap,"ABCD~",new Font("Arial",20,FontStyle.Bold),Brushes.Red,5,15,0.4);

				pictureBox1.Image = bm;
				pictureBox1.Invalidate();
			}
		}

		private void mnWatermark2_Click(object sender, System.EventArgs e)
		{
			if(m_Bitmap != null)
			{
				Bitmap bm = new Bitmap(100,100);
				Graphics g = Graphics.FromImage(bm);

				// 作为水印的图像
				g.FillRectangle(Brushes.Magenta,0,0,bm.Width,bm.Height);
				g.FillEllipse(Brushes.Green,10,10,50,30);
				g.DrawString("图片水印",this.Font,Brushes.Blue,20,20);
				g.Dispose();

				Bitmap bm1 = DrawWatermark(m_Bitmap,bm,Color.Magenta,10,15,0.6);

				pictureBox1.Image = bm1;
				pictureBox1.Invalidate();
			}
		}
	}
}
