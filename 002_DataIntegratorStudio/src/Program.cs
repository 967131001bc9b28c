/*
 * Entry point: enables visual styles, runs StudioAuthenticationUi.Bootstrap, and runs the main
 * form as the message loop only if Bootstrap returns true and FrmMain.Create returns a form.
 */
using System;
using System.Windows.Forms;
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio
{
    internal static class Program
    {
        /// <summary>
        /// Studio の起動。管理キーと（有効なら）パスワードの認証を通ったときだけメイン画面を開く。
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!StudioAuthenticationUi.Bootstrap()) return;

            FrmMain main = FrmMain.Create();
            if (main == null) return;
            Application.Run(main);
        }
    }
}
