using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace KTOI
{
    /// <summary>
    /// Lets the user tick the profiles to import (dlgtype 1) or export (dlgtype 2).
    /// </summary>
    public partial class Profilesel : Form
    {
        /// <summary>
        /// Profile lines handed in by Main; for an export this is profilemgr.profiles itself, so it
        /// is only read.
        /// </summary>
        public List<string> profiles;
        public int dlgtype;

        public Profilesel()
        {
            InitializeComponent();
        }

        private void Profilesel_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                CLBprofiles.Items.Clear();
                foreach (string prf in profiles)
                    CLBprofiles.Items.Add(gclass.sepratestring(prf, 0));
            }
        }

        private void Btnok_Click(object sender, EventArgs e)
        {
            List<string> ticked = new List<string>();
            foreach (int i in CLBprofiles.CheckedIndices)
                ticked.Add(profiles[i]);

            if (dlgtype == 1)
            {
                foreach (string prf in ticked)
                    profilemgr.savenewprofile(prf);
                Program.mainfrm.updateprofiles();
            }
            else if (dlgtype == 2)
            {
                if (SFDprofile.ShowDialog() != DialogResult.OK)
                    return;
                profilemgr.exportprofilestofile(SFDprofile.FileName, ticked);
            }
            Hide();
        }

        private void Btncancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        // The one instance is shown again and again, so closing only hides it.
        private void Profilesel_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
