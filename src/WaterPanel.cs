/*
 * Shows a bitmap with an interactive water-ripple effect. A wave height field, sized to the bitmap
 * shifted right by _scale, lives in two buffers chosen by _activeBuffer. PutDrop stamps a bump
 * into the current buffer, and ProcessWaves computes the next state into the other buffer and then
 * swaps. Each timer tick advances the field, rewrites the bitmap's red and green bytes in place
 * from the field's slopes, then repaints. Bitmap must be set before drops or ticks do anything,
 * and the timer runs only after SetTimer(true).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PsFilters
{
	/// <summary>
	/// WaterPanel 摘要
	/// </summary>
	public class WaterPanel : System.Windows.Forms.UserControl
	{
		private Bitmap m_Bitmap;
		private Graphics m_CtlGraphics;
		/// <summary>
		/// Off-control position, so the brush circle is drawn out of sight until the mouse moves
		/// over the panel.
		/// </summary>
		private Point m_MousePos = new Point(-1000, -1000);
		private int _activeBuffer = 0;
		private System.Windows.Forms.Timer m_Timer;
		/// <summary>
		/// Indexed as [x, y, buffer]; the two buffers hold the latest generation and the one before
		/// it, both of which ProcessWaves needs.
		/// </summary>
		private short[,,] _waves;
		private int _waveWidth;
		private int _waveHeight;
		private bool _weHaveWaves;
		private int m_Radius = 20;
		private int _scale;
		private System.ComponentModel.Container components = null;
		public WaterPanel()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			// Double buffering with all painting in WM_PAINT keeps the frequent invalidations from
			// flickering.
			this.SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
			m_CtlGraphics = this.CreateGraphics();

			m_Timer = new System.Windows.Forms.Timer();
			// A 50 ms interval gives about 20 animation steps per second; the constructor leaves
			// the timer disabled.
			m_Timer.Interval = 50;
			m_Timer.Tick += new System.EventHandler(m_Timer_Tick);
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
				m_Timer.Dispose();
				m_CtlGraphics.Dispose();
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// WaterPanel
			// 
			this.Name = "WaterPanel";
			this.Size = new System.Drawing.Size(296, 144);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WaterPanel_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.WaterPanel_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.WaterPanel_MouseMove);
			this.MouseLeave += new System.EventHandler(this.WaterPanel_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WaterPanel_MouseDown);

		}
		#endregion
		public Bitmap Bitmap
		{
			set
			{
				if(value == null) return;
				m_Bitmap = value;
				// Reallocating the field clears every ripple. A null value is ignored and the
				// previous bitmap is kept.
				_waveWidth = value.Width >> _scale;
				_waveHeight = value.Height >> _scale;
				_waves = new short[_waveWidth, _waveHeight, 2];
			}
			get
			{
				return m_Bitmap;
			}
		}
		
		public int TimerInterval
		{
			get
			{
				return m_Timer.Interval;
			}
			set
			{
				m_Timer.Interval = value;
			}
		}
		public int Radius
		{
			set
			{
				m_Radius = value;
			}
			get
			{
				return m_Radius;
			}
		}
		

		/// <summary>
		/// Records the brush position and invalidates, so Paint redraws the circle there.
		/// </summary>
		public void DrawPen(int x, int y)
		{
			m_MousePos.X = x;
			m_MousePos.Y = y;
			this.Invalidate();
		}

		private void WaterPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if(m_Bitmap != null) g.DrawImage(m_Bitmap, 0, 0);
			g.DrawEllipse(Pens.Black, m_MousePos.X - m_Radius, m_MousePos.Y - m_Radius, m_Radius * 2, m_Radius * 2);
		}

		public void ProcessWaves()
		{
			if(m_Bitmap == null) return;

			int newBuffer = (_activeBuffer != 0) ? 0 : 1;
			bool weStillHaveWaves = false;
			
			for (int x = 1; x < _waveWidth - 1; x++)
			{
				for (int y = 1; y < _waveHeight - 1; y++)
				{
					// Each interior cell becomes a quarter of the sum of its eight current
					// neighbours, minus its own value from two steps back, which the target buffer
					// still holds. For example, neighbours all at 100 and an old value of 120 give
					// 800 >> 2 - 120 = 80. Edge cells are never written and stay 0.
					_waves[x, y, newBuffer] = (short)((
						_waves[x - 1, y - 1, _activeBuffer] +
						_waves[x, y - 1, _activeBuffer] +
						_waves[x + 1, y - 1, _activeBuffer] +
						_waves[x - 1, y, _activeBuffer] +
						_waves[x + 1, y, _activeBuffer] +
						_waves[x - 1, y + 1, _activeBuffer] +
						_waves[x, y + 1, _activeBuffer] +
						_waves[x + 1, y + 1, _activeBuffer] >> 2) - _waves[x, y, newBuffer]);
					
					if (_waves[x, y, newBuffer] != 0)
					{
						// Damping removes about a sixteenth of the height per step; for example,
						// 160 becomes 150.
						_waves[x, y, newBuffer] -= (short)(_waves[x, y, newBuffer] >> 4);
						weStillHaveWaves = true;
					}
				}
			}

			// Once every interior cell is zero, ticks stop recomputing the field until the next
			// drop.
			_weHaveWaves = weStillHaveWaves;
			_activeBuffer = newBuffer;
		}

		public void PutDrop(int x, int y, short height)
		{
			if(m_Bitmap == null) return;
			_weHaveWaves = true;
			for (int i = -m_Radius; i <= m_Radius; i++)
			{
				for (int j = -m_Radius; j <= m_Radius; j++)
				{
					// Skips cells outside the grid and also the last row and column.
					if ((x + i >= 0) && (x + i < _waveWidth - 1) && (y + j >= 0) && (y + j < _waveHeight - 1))
					{
						double d = Math.Sqrt(i * i + j * j);
						// Cosine profile. With radius 20 and height 400, the centre gets 400,
						// distance 10 gets 0 and distance 15 about -283, giving a raised bump
						// ringed by a trough.
						if (d < m_Radius)
							_waves[x + i, y + j, _activeBuffer] = (short)(Math.Cos(d * Math.PI / m_Radius) * height);
					}
				}
			}
		}
		
		public void SetTimer(bool enabled)
		{
			m_Timer.Enabled = enabled;
		}

		private unsafe void m_Timer_Tick(object sender, System.EventArgs e)
		{
			if(m_Bitmap == null) return;
			if(_weHaveWaves) 
			{
				ProcessWaves();
				int m,n;
				int x, y, a, b;

				// Locking as 24bpp RGB gives three bytes per pixel in blue, green, red order, so
				// offsets +2 and +1 below are red and green. Blue is left untouched, and the edits
				// reach the bitmap at UnlockBits.
				System.Drawing.Imaging.BitmapData bmpData = m_Bitmap.LockBits(new Rectangle(0, 0, m_Bitmap.Width, m_Bitmap.Height),
					System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				
				int stride = bmpData.Stride;
				
				byte * bmpPixels = (byte *) (void *) bmpData.Scan0;
				
				for (x = 1; x < m_Bitmap.Width - 1; x++)
				{
					for (y = 1; y < m_Bitmap.Height - 1; y++)
					{
						m = x >> _scale;
						n = y >> _scale;
						// Clamping m and n to the range 1 through size minus 2 keeps the m±1 and
						// n±1 lookups inside the field.
						if (m <= 0) m = 1;
						if (n <= 0) n = 1;
						if (m >= _waveWidth - 1) m = _waveWidth - 2;
						if (n >= _waveHeight - 1) n = _waveHeight - 2;

						// a and b are the horizontal and vertical slopes of the field, divided by
						// 8.
						a = (_waves[m - 1, n, _activeBuffer] - _waves[m + 1, n, _activeBuffer]) >> 3;
						b = (_waves[m, n - 1, _activeBuffer] - _waves[m, n + 1, _activeBuffer]) >> 3;

						// C# remainder keeps the sign, so the byte lies in 1..255: a slope of 0
						// gives 128, and -200 gives -72 + 128 = 56.
						bmpPixels[y * stride + x * 3 + 2] = (byte)(a % 128 + 128);
						bmpPixels[y * stride + x * 3 + 1] = (byte)(b % 128 + 128);	
					}
				}
				m_Bitmap.UnlockBits(bmpData);
			}
			// Repaints on every tick, with or without waves, so the brush circle stays current.
			this.Invalidate();
		}

		private void WaterPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DrawPen(e.X, e.Y);
			if(e.Button == MouseButtons.Left) PutDrop(e.X, e.Y, 400);
		}

		private void WaterPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PutDrop(e.X, e.Y, 400);
			// Running one tick at once shows the new ripple without waiting for the timer, even
			// when the timer is disabled.
			m_Timer_Tick(m_Timer, System.EventArgs.Empty);
		}

		private void WaterPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// The right button opens the radius dialog at the cursor. The dialog changes this
				// panel's Radius live and is disposed once closed.
				RadiusDlg dlg = new RadiusDlg(this);
				if(this.TopLevelControl != null)
				{
					dlg.StartPosition = FormStartPosition.Manual;
					dlg.Location = this.PointToScreen(new Point(e.X, e.Y));
				}
				dlg.ShowDialog();
				dlg.Dispose();
			}
		}

		private void WaterPanel_MouseLeave(object sender, System.EventArgs e)
		{
			// Moves the brush circle out of sight again.
			m_MousePos.X = -1000;
			m_MousePos.Y = -1000;
			this.Invalidate();
		}
	}
}
