/*
 * Draws a countdown overlay into a PictureBox on a ScreenMain form. main builds the settings file
 * path, reads it once with read, then keeps rendering a frame with roop and waiting with sleep
 * until the form is no longer Created. read fills the private fields (font, position, colours,
 * background mode, frame delay, clock label and countdown targets), and roop uses them for every
 * frame. sleep also fades the form in by raising its Opacity toward the configured percentage, and
 * Dispose releases the font and background bitmap.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace GaldeRo
{
	public class screen02 : IDisposable
	{
		//変数---------------------------------------------------
		private string _MainVer = "1.1.0";
		/// <summary>
		/// Full path of the settings file, built in main from the user app data folder, the version
		/// and ".txt"; read needs it set first.
		/// </summary>
		private string _MainCd = "";

		//メイン画面
		private Font _Font = new Font("ＭＳ Ｐ ゴシック", 32);

		//サブ画面
		public ScreenMain _instanceScreenMain;
		private int _StartX;
		private int _StartY;
		private Bitmap _BackBitMap = null;//背景画像
		/// <summary>
		/// Target form opacity as a percentage; sleep compares Opacity against this divided by 100,
		/// so 50 means 0.5.
		/// </summary>
		private int _Opacity = 50;
		/// <summary>
		/// 1 paints a solid colour from _BR/_BG/_BB, 0 paints white and then stretches _BackBitMap
		/// over the picture box.
		/// </summary>
		private int _BackIroFlag = 1;
		private int _BR = 0;
		private int _BG = 0;
		private int _BB = 0;
		private int _MR = 255;
		private int _MG = 0;
		private int _MB = 0;
		/// <summary>
		/// Per-frame wait in sleep iterations; any negative value makes sleep wait until the clock
		/// second changes instead.
		/// </summary>
		private int _SleepCnt = -1;
		private int _FpsFlag = 1;
		private int _NowTimeFlag = 1;
		private string _NowTimeMozi = "今の時間：";
		private ArrayList _TTitle = new ArrayList();
		private ArrayList _TYear = new ArrayList();
		private ArrayList _TMonth = new ArrayList();
		private ArrayList _TDay = new ArrayList();
		private ArrayList _THour = new ArrayList();
		private ArrayList _TMin = new ArrayList();
		private ArrayList _TMozi = new ArrayList();
		/// <summary>
		/// Target times built from the _T lists; only the first _EndDtCnt entries are drawn, each
		/// labelled by _TMozi at the same index.
		/// </summary>
		private DateTime[] _EndDt = new DateTime[256];
		private int _EndDtCnt = 0;
		private int _oldSec;
		/// <summary>
		/// Frames counted since _RoopOldTime, a TickCount value; copied into _RoopFps once 1000 ms
		/// have passed.
		/// </summary>
		private int _RoopFpsCnt;
		private int _RoopFps;
		private int _RoopOldTime;

		public void main(ScreenMain instance)
		{
			_instanceScreenMain = instance;

			//表示場所を求める
			_MainCd = Application.LocalUserAppDataPath;
			// No separator is added, so the name is appended directly to the folder path text.
			_MainCd += "ZuntScreen";
			_MainCd += _MainVer;
			_MainCd += ".txt";

			//ファイル読み込み
			read();

			//無限ループ
			while (instance.Created && instance != null)
			{
				//描画
				roop();
				// DoEvents inside sleep lets the form process messages between frames.
				sleep(_SleepCnt);
			}
		}

		/// <summary>
		/// Any exception, such as a missing file or a bad number, lands in the outer catch, keeping
		/// defaults for fields not yet assigned and skipping the font and bitmap steps after the
		/// loop.
		/// </summary>
		private void read()
		{
			string FontCd = "ＭＳ Ｐ ゴシック";
			int FontSize = 32;
			string BackGa = "";
			try
			{
				//メイン画面読み込み
				int Mode = -1;
				int nCnt = 0;
				int TempCnt = 0;
				int TempCnt2 = 0;
				using (StreamReader sr = new StreamReader(_MainCd))
				{
					string recstr;
					while (sr.Peek() >= 0)
					{
						recstr = sr.ReadLine();
						// The first integer line picks the section; non-numeric lines before it
						// are skipped, and only section 2 is handled.
						if (Mode == -1)
						{
							try
							{
								nCnt = 0;
								TempCnt = 0;
								TempCnt2 = 0;
								Mode = int.Parse(recstr);
							}
							catch (Exception) { }
							continue;
						}

						switch (Mode)
						{
							// nCnt is the field index: 0 to 16 are single settings, 17 and 18 the
							// clock label, 101 and 102 the countdown entries; for 0 to 16 TempCnt
							// and TempCnt2 are zero, so the check at the block's end moves to the
							// next index.
							case 2:
								if (nCnt == 0) FontCd = recstr;
								if (nCnt == 1) FontSize = int.Parse(recstr);
								if (nCnt == 2) _StartX = int.Parse(recstr);
								if (nCnt == 3) _StartY = int.Parse(recstr);
								if (nCnt == 4) _Opacity = int.Parse(recstr);
								if (nCnt == 5)
								{
									if (recstr == "True") _BackIroFlag = 1; else _BackIroFlag = 0;
								}
								// Field 6 is read after field 5, so when both are present field 6
								// decides the background mode.
								if (nCnt == 6)
								{
									if (recstr == "True") _BackIroFlag = 0; else _BackIroFlag = 1;
								}
								if (nCnt == 7) BackGa = recstr;
								if (nCnt == 8) _BR = int.Parse(recstr);
								if (nCnt == 9) _BG = int.Parse(recstr);
								if (nCnt == 10) _BB = int.Parse(recstr);
								if (nCnt == 11) _MR = int.Parse(recstr);
								if (nCnt == 12) _MG = int.Parse(recstr);
								if (nCnt == 13) _MB = int.Parse(recstr);
								try
								{
									// Only a bad value on field 14 is caught here; it falls back
									// to -1, the wait-for-next-second mode.
									if (nCnt == 14) _SleepCnt = int.Parse(recstr);
								}
								catch
								{
									_SleepCnt = -1;
								}
								if (nCnt == 15)
								{
									if (recstr == "True") _FpsFlag = 1; else _FpsFlag = 0;
								}
								if (nCnt == 16)
								{
									if (recstr == "True") _NowTimeFlag = 1; else _NowTimeFlag = 0;
								}
								if (nCnt == 17)
								{
									// Number of label lines that follow; for example 2 means the
									// next two lines are joined with CRLF between them.
									TempCnt = int.Parse(recstr);
									_NowTimeMozi = "";
									nCnt++;
								}
								else
								{
									if (nCnt == 18)
									{
										// After the last label line nCnt becomes 100 and the check
										// at the block's end raises it to 101, so the next line is
										// the entry count.
										_NowTimeMozi += recstr;
										TempCnt--;
										if (TempCnt != 0) _NowTimeMozi += "\r\n";
										else nCnt = 100;
									}
									if (nCnt == 101)
									{
										TempCnt = int.Parse(recstr);
										// The lists are cleared so a later section 2 replaces
										// earlier entries.
										_TTitle.Clear();
										_TYear.Clear();
										_TMonth.Clear();
										_TDay.Clear();
										_THour.Clear();
										_TMin.Clear();
										_TMozi.Clear();
										TempCnt2 = 0;
										nCnt++;
									}
									else
									{
										if (nCnt == 102)
										{
											// TempCnt2 walks the seven fields of one entry: title,
											// year, month, day, hour, minute and a line count for
											// its label.
											if (TempCnt2 == 0) _TTitle.Add(recstr);
											if (TempCnt2 == 1) _TYear.Add(recstr);
											if (TempCnt2 == 2) _TMonth.Add(recstr);
											if (TempCnt2 == 3) _TDay.Add(recstr);
											if (TempCnt2 == 4) _THour.Add(recstr);
											if (TempCnt2 == 5) _TMin.Add(recstr);
											if (TempCnt2 == 6)
											{
												// Label lines are read straight from the reader,
												// bypassing the field logic; for example Cnt 3
												// consumes three lines.
												int Cnt = int.Parse(recstr);
												string Mozi = "";
												for (int i = 0; i < Cnt; i++)
												{
													recstr = sr.ReadLine();
													Mozi += recstr;
													if (i < Cnt - 1) Mozi += "\r\n";
												}
												_TMozi.Add(Mozi);
												TempCnt--;
												TempCnt2 = 0;
												// After the last entry nCnt moves past 102, so later
												// lines in the section are ignored.
												if (TempCnt == 0) nCnt++;
												continue;
											}
											TempCnt2++;
										}
										if (TempCnt == 0 && TempCnt2 == 0) nCnt++;
									}
								}
								break;
						}
					}
				}

				_Font.Dispose();
				_Font = new Font(FontCd, FontSize);
				if (_BackIroFlag == 0)
				{
					if (_BackBitMap != null) _BackBitMap.Dispose();
					//背景画像が読めなければ白い背景のまま、カウントダウンは読む
					try
					{
						_BackBitMap = new Bitmap(BackGa);
					}
					catch (Exception) { _BackBitMap = null; }
				}
				for (int i = 0; i < _TTitle.Count; i++)
				{
					// Each target uses the strings at the same index with second 0; a bad value
					// throws to the outer catch and stops later entries.
					_EndDt[i] = new DateTime(int.Parse((string)_TYear[i]), int.Parse((string)_TMonth[i]), int.Parse((string)_TDay[i]), int.Parse((string)_THour[i]), int.Parse((string)_TMin[i]), 0);
					_EndDtCnt++;
				}
			}
			catch (Exception) { }
		}

		private void sleep(int SleepCnt)
		{
			int CntTaiki = 0;
			while (true)
			{
				// Fade-in: each roughly 1 ms iteration adds 0.01 until the target is reached, e.g.
				// 50% takes about 50 iterations.
				if(_instanceScreenMain.Opacity < (float)_Opacity / 100) _instanceScreenMain.Opacity += 0.01;
				CntTaiki++;
				System.Threading.Thread.Sleep(1); //スレッドを1ms止める
				System.Windows.Forms.Application.DoEvents(); //他の処理を実行させる

				//時間で抜ける
				if(0 <= SleepCnt && SleepCnt <= CntTaiki) return;
				//一秒で抜ける
				if (SleepCnt < 0)
				{
					// Leaves once the second differs from the one stored at the last exit, giving
					// about one frame per second.
					if (_oldSec != DateTime.Now.Second) break;
				}
			}
			// Only the one-second path stores the second; the timed return above leaves _oldSec
			// unchanged.
			_oldSec = DateTime.Now.Second;
		}

		private void roop()
		{
			PictureBox pb = _instanceScreenMain.pictureBox1;
			// The backing bitmap is created once at the current client size and reused for every
			// frame.
			if (pb.Image == null) pb.Image = new Bitmap(pb.ClientSize.Width, pb.ClientSize.Height);
			Graphics g = Graphics.FromImage(pb.Image);
			DateTime dt = DateTime.Now;

			string Zikan;
			if (_BackIroFlag == 1)
			{
				g.Clear(Color.FromArgb(_BR, _BG, _BB));
			}
			else
			{
				g.Clear(Color.FromArgb(255, 255, 255));
				if(_BackBitMap != null) g.DrawImage(_BackBitMap, 0, 0, pb.ClientSize.Width, pb.ClientSize.Height);
			}
			Zikan = "";
			if (_NowTimeFlag == 1) Zikan += _NowTimeMozi + dt.ToString() + "\n";
			for (int i = 0; i < _EndDtCnt; i++)
			{
				// Remaining time to each target; once a target has passed, its parts turn
				// negative.
				TimeSpan ts = _EndDt[i] - dt;
				Zikan += _TMozi[i]
					+ ts.Days.ToString() + "日と" +  ts.Hours.ToString() + "時間" + ts.Minutes.ToString() + "分" + ts.Seconds.ToString() + "秒\n";
			}
			SolidBrush MoziBrush = new SolidBrush(Color.FromArgb(_MR, _MG, _MB));
			g.DrawString(Zikan, _Font, MoziBrush, _StartX, _StartY);

			if(_FpsFlag == 1)
			{
				if (_RoopOldTime + 1000 <= Environment.TickCount)
				{
					_RoopOldTime = Environment.TickCount;
					_RoopFps = _RoopFpsCnt;
					_RoopFpsCnt = 0;
				}
				_RoopFpsCnt++;
				Size measuredSize = TextRenderer.MeasureText(_RoopFps.ToString(), _Font);
				// Placed at the bottom-right corner using the measured size of the number.
				g.DrawString(_RoopFps.ToString(), _Font, MoziBrush, pb.Size.Width - measuredSize.Width, pb.Size.Height - measuredSize.Height);
			}

			g.Dispose();
			MoziBrush.Dispose();
			pb.Refresh();
		}

		//リソース解放用メソッド---------------------------------------------------
		public void Dispose()
		{
			// Releases the font and background image; the picture box image is not released here.
			_Font.Dispose();
			if (_BackBitMap != null) _BackBitMap.Dispose();
		}
	}
}
