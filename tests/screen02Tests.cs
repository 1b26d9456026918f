using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GaldeRo
{
	public class screen02Tests
	{
		//screen02と同じ式で設定ファイルの場所を求める
		static readonly string SettingsPath = Application.LocalUserAppDataPath + "ZuntScreen1.1.0.txt";

		//ScreenMainを表示してmainを回し、1.5秒後にTimerで閉じる。閉じる直前の描画を返す
		static Bitmap Run(string settings, screen02 screen, ScreenMain form)
		{
			if (settings == null) File.Delete(SettingsPath); else File.WriteAllText(SettingsPath, settings);
			Bitmap drawn = null;
			Timer timer = new Timer { Interval = 1500 };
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

		static bool HasColour(Bitmap drawn, Color colour)
		{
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
				Assert.Equal(Color.Black.ToArgb(), drawn.GetPixel(drawn.Width / 2, drawn.Height / 2).ToArgb());
				Assert.True(HasColour(drawn, Color.Red));
				Assert.InRange(form.Opacity, 0.4899, 0.5101);
			}
		}
	}
}
