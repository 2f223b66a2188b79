/*
 * Runs Form1 and its dialogs through their own event handlers, reaching private fields and methods
 * by reflection, then checks the resulting bitmaps pixel by pixel. Answer has to be armed before
 * the Click that opens a modal dialog, because that Click blocks until the dialog closes. The
 * displacement tests sample from a ramp image, so each output colour shows which source pixel was
 * read.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PsFilters;
using Xunit;

/// <summary>
/// 通过 Form1 及其对话框的事件处理程序测试各菜单功能，私有成员用反射访问。
/// </summary>
public class FormTests
{
	/// <summary>
	/// Instance members of either visibility are found, so designer fields and private handlers are
	/// reachable; static members are not.
	/// </summary>
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	/// <summary>
	/// GetMethod and GetField return null for a wrong name, so a typo surfaces as
	/// NullReferenceException rather than as an assertion.
	/// </summary>
	static object Call(object target, string name, params object[] args)
	{
		return target.GetType().GetMethod(name, Flags).Invoke(target, args);
	}

	static T Get<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, Flags).GetValue(target);
	}

	static void Set(object target, string name, object value)
	{
		target.GetType().GetField(name, Flags).SetValue(target, value);
	}

	static void Click(object target, string handler)
	{
		// The target itself is passed as sender, with empty args, just as a control raising the
		// event would do.
		Call(target, handler, target, EventArgs.Empty);
	}

	// 模态对话框弹出后，由定时器在其消息循环中作答
	static void Answer<T>(Action<T> answer) where T : Form
	{
		// This is the Windows Forms timer, so it ticks inside the message loop that a modal
		// ShowDialog keeps running.
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach(Form f in Application.OpenForms)
			{
				if(f is T && f.Visible)
				{
					// Disposing before answering stops further ticks, so the answer runs once even
					// if the form stays open for a while.
					timer.Dispose();
					answer((T)f);
					return;
				}
			}
		};
		timer.Start();
	}

	static Bitmap Filled(int w, int h, Color c)
	{
		Bitmap bm = new Bitmap(w, h);
		Graphics g = Graphics.FromImage(bm);
		g.Clear(c);
		g.Dispose();
		return bm;
	}

	static PictureBox Picture(Form1 form)
	{
		return Get<PictureBox>(form, "pictureBox1");
	}

	[Fact]
	public void StartShowsTheFourMenusAndNoPicture()
	{
		Form1 form = new Form1();
		string[] texts = new string[form.Menu.MenuItems.Count];
		for(int i = 0; i < texts.Length; ++i)
			texts[i] = form.Menu.MenuItems[i].Text;
		Assert.Equal(new[] { "文件(&F)", "滤镜(&T)", "生成", "图像" }, texts);
		Assert.Null(Picture(form).Image);
	}

	[Fact]
	public void SaveAndFilterItemsAreEnabledOnlyWithAPicture()
	{
		Form1 form = new Form1();
		string[] items = { "menuSave", "menuSaveAs", "menuDisplace", "menuInvert", "mnDrawWatermark", "mnWatermark2" };
		// Going from false to true and back checks that the items are both enabled and disabled
		// again.
		foreach(bool shown in new[] { false, true, false })
		{
			Picture(form).Image = shown ? Filled(4, 4, Color.White) : null;
			Click(form, "menuFile_Popup");
			Click(form, "menuFilter_Popup");
			foreach(string item in items)
				Assert.Equal(shown, Get<MenuItem>(form, item).Enabled);
		}
	}

	[Fact]
	public void InvertInvertsTheShownPicture()
	{
		Form1 form = new Form1();
		Picture(form).Image = Filled(3, 2, Color.FromArgb(10, 100, 250));
		Click(form, "menuInvert_Click");
		// Each channel becomes 255 minus itself: 255−10, 255−100 and 255−250.
		Assert.Equal(Color.FromArgb(245, 155, 5), ((Bitmap)Picture(form).Image).GetPixel(2, 1));
	}

	// 100x2 的图片，红色通道等于列号，绿色通道等于行号
	static Bitmap Ramp()
	{
		Bitmap bm = new Bitmap(100, 2);
		for(int x = 0; x < 100; ++x)
			for(int y = 0; y < 2; ++y)
				bm.SetPixel(x, y, Color.FromArgb(x, y, 0));
		return bm;
	}

	static Bitmap Displace(int scale, bool repeat, bool stretch, Bitmap map)
	{
		Form1 form = new Form1();
		Set(form, "m_MultiplierH", scale);
		Set(form, "m_MultiplierV", scale);
		Set(form, "b_Repeat", repeat);
		Set(form, "b_Stretch", stretch);
		// Every field is set before DisplaceUnsafe runs, so each call sees only the settings
		// passed in.
		return (Bitmap)Call(form, "DisplaceUnsafe", Ramp(), map);
	}

	[Fact]
	public void DisplaceScalesTheShiftAsAPercent()
	{
		// 红色228即向右偏移100个百分点
		Bitmap map = Filled(10, 10, Color.FromArgb(228, 128, 0));
		// 228−128 gives 100 units. At a scale of 50 the shift is 50 columns, so R is 50. At 100 it
		// would be column 100, past the last column, and repeat clamps it to 99.
		Assert.Equal(50, Displace(50, true, false, map).GetPixel(0, 0).R);
		Assert.Equal(6, Displace(6, true, false, map).GetPixel(0, 0).R);
		Assert.Equal(99, Displace(100, true, false, map).GetPixel(0, 0).R);
	}

	[Fact]
	public void DisplaceRepeatsOrWrapsAtTheEdge()
	{
		// 红色和绿色28都偏移-100，水平方向恰为图片宽度
		Bitmap map = Filled(10, 10, Color.FromArgb(28, 28, 0));
		// With repeat on, x 50−100 clamps to 0 and y 1−100 clamps to 0. With it off, x wraps
		// modulo 100 and y modulo 2, so (0,1) samples (0,1) and (50,1) samples (50,1).
		Assert.Equal(Color.FromArgb(0, 0, 0), Displace(100, true, false, map).GetPixel(50, 1));
		Bitmap wrapped = Displace(100, false, false, map);
		Assert.Equal(Color.FromArgb(0, 1, 0), wrapped.GetPixel(0, 1));
		Assert.Equal(Color.FromArgb(50, 1, 0), wrapped.GetPixel(50, 1));
	}

	// 左半向右偏移1，右半不偏移
	static Bitmap Halves(int w, int h)
	{
		Bitmap bm = Filled(w, h, Color.FromArgb(128, 128, 0));
		Graphics g = Graphics.FromImage(bm);
		g.FillRectangle(new SolidBrush(Color.FromArgb(129, 128, 0)), 0, 0, w / 2, h);
		g.Dispose();
		return bm;
	}

	[Fact]
	public void DisplaceStretchesOrTilesTheMap()
	{
		// The 200-wide map stretched over the 100-wide image puts x 21 at map column 42, in the
		// left half, so it shifts by 1 to 22. x 70 lands at map column 140, in the right half, and
		// is not shifted.
		Bitmap stretched = Displace(100, true, true, Halves(200, 4));
		Assert.Equal(22, stretched.GetPixel(21, 0).R);
		Assert.Equal(70, stretched.GetPixel(70, 0).R);
		Bitmap tiled = Displace(100, true, false, Halves(2, 2));
		// Tiling a 2-wide map puts odd columns in the unshifted right half and even columns in the
		// shifted left half: 21 stays 21, and 70 becomes 71.
		Assert.Equal(21, tiled.GetPixel(21, 0).R);
		Assert.Equal(71, tiled.GetPixel(70, 0).R);
	}

	[Fact]
	public void DisplaceDialogOpensWithTheLastEdgeChoice()
	{
		// 默认为重复边缘象素，取消时保持原设置
		Form1 form = new Form1();
		bool shown = false;
		Answer<DisplaceDlg>(dlg =>
		{
			shown = dlg.Repeat;
			Get<Button>(dlg, "btCancel").PerformClick();
		});
		Click(form, "menuDisplace_Click");
		Assert.True(shown);
		// Cancelling leaves the default of true in place.
		Assert.True(Get<bool>(form, "b_Repeat"));
	}

	[Fact]
	public void TextWatermarkBlendsOntoTheLastOpenedPicture()
	{
		Form1 form = new Form1();
		// The picture shown is black but m_Bitmap is white, so a white pixel away from the mark
		// proves the result comes from m_Bitmap.
		Set(form, "m_Bitmap", Filled(200, 100, Color.White));
		Picture(form).Image = Filled(200, 100, Color.Black);
		Click(form, "mnDrawWatermark_Click");
		Bitmap bm = (Bitmap)Picture(form).Image;
		bool marked = false;
		for(int x = 5; x < 100; ++x)
			for(int y = 15; y < 45; ++y)
				marked |= bm.GetPixel(x, y).G < 200;
		Assert.True(marked);
		Assert.Equal(Color.FromArgb(255, 255, 255), bm.GetPixel(150, 80));
	}

	[Fact]
	public void PictureWatermarkLeavesTheKeyColourOut()
	{
		Form1 form = new Form1();
		Set(form, "m_Bitmap", Filled(200, 100, Color.White));
		Click(form, "mnWatermark2_Click");
		Bitmap bm = (Bitmap)Picture(form).Image;
		// 品红为透明色，椭圆中心按0.6混合绿色
		Assert.Equal(Color.FromArgb(255, 255, 255), bm.GetPixel(12, 17));
		Assert.Equal(Color.FromArgb(102, 178, 102), bm.GetPixel(23, 40));
	}

	[Fact]
	public void ZoomMapIsCentredAndHasNoSeam()
	{
		Form1 form = new Form1();
		Click(form, "menuCreateZoomBM_Click");
		Bitmap bm = (Bitmap)Picture(form).Image;
		Assert.Equal(new Size(356, 356), bm.Size);
		Assert.Equal(Color.FromArgb(127, 127, 255), bm.GetPixel(178, 178));
		// 第306行属于下方的渐变
		Assert.Equal(3, bm.GetPixel(100, 306).G);
	}

	[Fact]
	public void WaterWindowMakesRipplesInANewGreyMap()
	{
		Form1 form = new Form1();
		Answer<NewWaterEffDlg>(dlg =>
		{
			Get<TextBox>(dlg, "bitmapWidth").Text = "300";
			Get<TextBox>(dlg, "bitmapHeight").Text = "200";
			Get<Button>(dlg, "btOK").PerformClick();
		});
		Click(form, "mnCreateWaveBm_Click");
		WaterEffectDlg water = null;
		foreach(Form f in Application.OpenForms)
			if(f is WaterEffectDlg) water = (WaterEffectDlg)f;
		WaterPanel panel = Get<WaterPanel>(water, "waterPanel1");
		// Opening NewWaterEffDlg is modal, but the water window is found in OpenForms after the
		// click returns, so it stays open non-modally.
		Timer timer = Get<Timer>(panel, "m_Timer");
		Assert.Equal(new Size(300, 200), panel.Bitmap.Size);
		Assert.Equal(Color.FromArgb(128, 128, 128), panel.Bitmap.GetPixel(150, 100));
		Assert.True(timer.Enabled);

		panel.PutDrop(150, 100, 400);
		// One tick, run by hand, changes a pixel 10 away from the drop while a pixel 100 away is
		// still grey.
		Call(panel, "m_Timer_Tick", timer, EventArgs.Empty);
		Color c = panel.Bitmap.GetPixel(140, 100);
		Assert.NotEqual(128, c.R);
		Assert.Equal(Color.FromArgb(128, 128, 128), panel.Bitmap.GetPixel(250, 100));

		Get<CheckBox>(water, "cbPause").Checked = true;
		Assert.False(timer.Enabled);
		Get<CheckBox>(water, "cbPause").Checked = false;
		Assert.True(timer.Enabled);
		// Closing the window is also expected to stop the timer.
		water.Close();
		Assert.False(timer.Enabled);
	}

	[Fact]
	public void RightClickSetsTheDropRadius()
	{
		WaterPanel panel = new WaterPanel();
		Answer<RadiusDlg>(dlg =>
		{
			Get<TrackBar>(dlg, "tbRadius").Value = 35;
			Get<Button>(dlg, "btClose").PerformClick();
		});
		// A right press opens RadiusDlg modally; the value of 35 set on the track bar is read back
		// after it closes.
		Call(panel, "WaterPanel_MouseDown", panel, new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
		Assert.Equal(35, panel.Radius);
	}

	/// <summary>
	/// The dialog is answered with black 50 and white 200. The assertions read the same bitmap
	/// afterwards, so the levels are applied in place.
	/// </summary>
	static Form1 LevelsOn(Image image, DialogResult result)
	{
		Form1 form = new Form1();
		Picture(form).Image = image;
		Answer<AdjustLevelDlg>(dlg =>
		{
			Get<TextBox>(dlg, "inputBlack").Text = "50";
			Get<TextBox>(dlg, "inputWhite").Text = "200";
			Get<Button>(dlg, result == DialogResult.OK ? "btOK" : "btCancel").PerformClick();
		});
		Click(form, "menuAdjustLevel_Click");
		return form;
	}

	[Fact]
	public void LevelsStretchBetweenBlackAndWhite()
	{
		Bitmap bm = Filled(3, 1, Color.FromArgb(125, 40, 210));
		LevelsOn(bm, DialogResult.OK);
		// (125−50)×255/150 gives 127.5, kept as 127. Green 40 is below black, so it becomes 0, and
		// blue 210 is above white, so it becomes 255.
		Assert.Equal(Color.FromArgb(127, 0, 255), bm.GetPixel(1, 0));
	}

	[Fact]
	public void LevelsCancelOrNoPictureChangeNothing()
	{
		Bitmap bm = Filled(3, 1, Color.FromArgb(125, 40, 210));
		LevelsOn(bm, DialogResult.Cancel);
		Assert.Equal(Color.FromArgb(125, 40, 210), bm.GetPixel(1, 0));
		Assert.Null(Picture(LevelsOn(null, DialogResult.OK)).Image);
	}
}
