/*
 * Each test writes or deletes the settings file, shows a fresh ScreenMain and runs screen02.main
 * until a 1.5-second Windows Forms timer copies the picture box image and closes the form.
 * Assertions then read that bitmap's pixels, the form's opacity and, through reflection,
 * screen02's private fields.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GaldeRo
{
	public class screen02Tests
	{
		//screen02と同じ式で設定ファイルの場所を求める
		static readonly string SettingsPath = Application.LocalUserAppDataPath + "ZuntScreen1.1.0.txt";

		//設定ファイル: フォント, サイズ, X, Y, 不透明度80, 背景色か背景画像, 背景色(0,0,128), 文字色(255,255,0), 描画間隔, 残り(FPS以降)
		static string Settings(string x, string image, string rate, string rest)
		{
			// The image argument chooses which flag line is True; with null the image path line is
			// left empty.
			return "2\nＭＳ Ｐ ゴシック\n20\n" + x + "\n10\n80\n"
				+ (image == null ? "True\nFalse\n\n" : "False\nTrue\n" + image + "\n")
				+ "0\n0\n128\n255\n255\n0\n" + rate + "\n" + rest;
		}

		//FPSなし, 今の時間あり, カウントダウンなし
		const string NoCountdown = "False\nTrue\n1\n今：\n0\n";

		//ScreenMainを表示してmainを回し、1.5秒後にTimerで閉じる。閉じる直前の描画を返す
		static Bitmap Run(string settings, screen02 screen, ScreenMain form)
		{
			if (settings == null) File.Delete(SettingsPath); else File.WriteAllText(SettingsPath, settings);
			Bitmap drawn = null;
			Timer timer = new Timer { Interval = 1500 };
			// The copy is made before Close, so it holds the last frame drawn; drawn stays null if
			// main returns before the first tick.
			timer.Tick += (s, e) => { timer.Stop(); drawn = new Bitmap(form.pictureBox1.Image); form.Close(); };
			try
			{
				form.Show();
				timer.Start();
				screen.main(form);
			}
			finally
			{
				timer.Dispose();
				File.Delete(SettingsPath);
			}
			return drawn;
		}

		static T Field<T>(screen02 screen, string name)
		{
			// GetField returns null for an unknown or public name, so a renamed field fails here
			// with a NullReferenceException rather than an assertion.
			return (T)typeof(screen02).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
		}

		//文字のない下端中央の色
		static int Background(Bitmap drawn)
		{
			// For an 800×450 image this reads pixel (400, 448).
			return drawn.GetPixel(drawn.Width / 2, drawn.Height - 2).ToArgb();
		}

		static bool HasColour(Bitmap drawn, Color colour)
		{
			// Only an exact ARGB match counts, so blended edge pixels are ignored.
			for (int y = 0; y < drawn.Height; y++)
				for (int x = 0; x < drawn.Width; x++)
					if (drawn.GetPixel(x, y).ToArgb() == colour.ToArgb()) return true;
			return false;
		}

		[Fact]
		public void NoSettingsFileDrawsRedOnBlackFadesInAndReturnsOnClose()
		{
			ScreenMain form = new ScreenMain();
			Assert.Equal(0, form.Opacity);
			using (screen02 screen = new screen02())
			{
				Bitmap drawn = Run(null, screen, form);
				Assert.Equal(Color.Black.ToArgb(), Background(drawn));
				Assert.True(HasColour(drawn, Color.Red));
				Assert.InRange(form.Opacity, 0.4899, 0.5101);
			}
		}

		[Fact]
		public void CountdownsFromTheFileAreLoadedAndDrawnInItsColours()
		{
			ScreenMain form = new ScreenMain();
			using (screen02 screen = new screen02())
			{
				// The leading 2 is the countdown count checked through _EndDtCnt; each countdown
				// is a name, year, month, day, hour, minute and a line count, so 2 joins 二つ目 and
				// まで： with \r\n.
				Bitmap drawn = Run(Settings("10", null, "10", "False\nTrue\n1\n今：\n2\n"
					+ "一つ目\n2027\n1\n2\n3\n4\n1\n一つ目まで：\n"
					+ "二つ目\n2030\n12\n31\n23\n59\n2\n二つ目\nまで：\n"), screen, form);
				Assert.Equal(Color.FromArgb(0, 0, 128).ToArgb(), Background(drawn));
				Assert.True(HasColour(drawn, Color.FromArgb(255, 255, 0)));
				Assert.Equal(2, Field<int>(screen, "_EndDtCnt"));
				DateTime[] endDt = Field<DateTime[]>(screen, "_EndDt");
				Assert.Equal(new DateTime(2027, 1, 2, 3, 4, 0), endDt[0]);
				Assert.Equal(new DateTime(2030, 12, 31, 23, 59, 0), endDt[1]);
				Assert.Equal(new object[] { "一つ目まで：", "二つ目\r\nまで：" }, Field<System.Collections.ArrayList>(screen, "_TMozi").ToArray());
				// The file's opacity of 80 is expected as 0.8.
				Assert.InRange(form.Opacity, 0.7899, 0.8101);
			}
		}

		[Fact]
		public void BackgroundImageFillsThePictureBox()
		{
			string image = Path.GetTempFileName();
			using (Bitmap small = new Bitmap(4, 4))
			{
				using (Graphics g = Graphics.FromImage(small)) g.Clear(Color.FromArgb(0, 160, 80));
				small.Save(image);
			}
			ScreenMain form = new ScreenMain();
			using (screen02 screen = new screen02())
			{
				Bitmap drawn = Run(Settings("10", image, "10", "False\nFalse\n1\n今：\n0\n"), screen, form);
				File.Delete(image);
				// Matching at both quarter points shows the 4×4 image was stretched over the whole
				// picture box.
				foreach (Point p in new[] { new Point(drawn.Width / 4, drawn.Height / 4), new Point(drawn.Width * 3 / 4, drawn.Height * 3 / 4) })
					Assert.Equal(Color.FromArgb(0, 160, 80).ToArgb(), drawn.GetPixel(p.X, p.Y).ToArgb());
			}
		}

		[Fact]
		public void BadRateMeansOnceASecondButABadNumberElsewhereKeepsTheDefaults()
		{
			using (screen02 screen = new screen02())
			{
				Bitmap drawn = Run(Settings("10", null, "毎秒", NoCountdown), screen, new ScreenMain());
				// A non-numeric interval becomes -1 while the rest of the file still applies.
				Assert.Equal(-1, Field<int>(screen, "_SleepCnt"));
				Assert.Equal(20, Field<Font>(screen, "_Font").Size);
				Assert.Equal(Color.FromArgb(0, 0, 128).ToArgb(), Background(drawn));
			}
			using (screen02 screen = new screen02())
			{
				Bitmap drawn = Run(Settings("X", null, "10", NoCountdown), screen, new ScreenMain());
				// A non-numeric X drops the whole file: size 32 and black are the defaults.
				Assert.Equal(32, Field<Font>(screen, "_Font").Size);
				Assert.Equal(Color.Black.ToArgb(), Background(drawn));
			}
		}
	}
}
