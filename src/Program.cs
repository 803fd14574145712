/*
 * Starts the application with the Main form. The profile selection and control tracker forms live
 * in static fields that stay null until createforms runs.
 */
using System;
using System.Windows.Forms;

namespace KTOI
{
    static class Program
    {
        public static Profilesel frmprfsel;
        public static Ctlrtrack frmctrltr;
        public static Main mainfrm;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {          
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            mainfrm = new Main();
            Application.Run(mainfrm);      
        }

        public static void createforms()
        {
            
            frmprfsel = new Profilesel();
            // Ctlrtrack.movemouse reads this field.
            frmctrltr = new Ctlrtrack();
        }

    }
}
