/*
 * The entry point runs FormMain on a single-threaded apartment thread, as Windows Forms needs,
 * until the form closes.
 */
using System;
using System.Windows.Forms;

namespace DTU
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
