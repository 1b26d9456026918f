/*
 * Shows the form, which starts fully transparent, then hands it to a screen02 instance that is
 * disposed once main returns.
 */
using System;
using System.Windows.Forms;

namespace GaldeRo
{
	public partial class ScreenMain : Form
	{
		public ScreenMain()
		{
			InitializeComponent();
		}

		[STAThread]
		static void Main()
		{
			ScreenMain form = new ScreenMain();
			form.Show();
			using (screen02 screen = new screen02()) screen.main(form);
		}
	}
}
