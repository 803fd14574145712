/*
 * Polls the UI Automation element under the mouse cursor on each timer tick. When that element is
 * a button, check box, menu item or list item not seen on the tick before, it stores the element's
 * clickable screen point in curpx and curpy. inictrltracking and stopctrltracking turn the polling
 * on and off. movemouse puts the cursor on the stored point.
 */
using System;
using System.Windows.Automation;
using System.Drawing;
using System.Windows.Forms;

namespace KTOI
{
    public partial class Ctlrtrack : Form
    {
        const int TBthickness = 5;
        PictureBox pbtl = new PictureBox();
        
        public Ctlrtrack()
        {
            InitializeComponent();
        }

        public void inictrltracking()
        {
            Timerctrltr.Enabled = true;
        }

        public void stopctrltracking()
        {
            Timerctrltr.Enabled = false;
            // Pending window messages are handled before returning, with the timer already off.
            Application.DoEvents();
        }
        
        public void movemouse()
        {
            // The point is read from Program.frmctrltr, not from this instance, so that field must
            // already be set; it holds the point of the last newly entered control.
            Cursor.Position = new Point(Program.frmctrltr.curpx, Program.frmctrltr.curpy);
        }
        
        private AutomationElement lastae;
        /// <summary>
        /// Only the tick that stores a point for a newly entered control sets this true; the next
        /// tick clears it, so a reader must check it before then.
        /// </summary>
        public bool cursurnewpos = false;
        public bool mouseisinctrl = false;
        public int curpx=0;
        public int curpy=0;
        private void trackcontrols()
        {
            AutomationElement targetedControl;
            System.Windows.Point pt = new System.Windows.Point();

            // Cursor.Position is in screen pixels, which is what AutomationElement.FromPoint
            // takes.
            pt.X = Cursor.Position.X;
            pt.Y = Cursor.Position.Y;

            try
            {
                targetedControl = AutomationElement.FromPoint(pt);

                if (targetedControl != null)
                {
                    if ((targetedControl.Current.ControlType !=
                            ControlType.Button) &&
                            (targetedControl.Current.ControlType !=
                            ControlType.CheckBox) &&
                            (targetedControl.Current.ControlType !=
                            ControlType.MenuItem) &&
                            (targetedControl.Current.ControlType !=
                            ControlType.ListItem))
                    {
                        // Leaving a tracked control resets the state, so coming back to the same
                        // control later counts as new again.
                        if (lastae != null)
                        {
                            lastae = null;
                            mouseisinctrl = false;
                        }
                        cursurnewpos = false;
                        return;
                    }

                    if (!targetedControl.Equals(lastae))
                    {
                        lastae = targetedControl;
                        // A point stored for the element before is not this element's point.
                        cursurnewpos = false;

                        try
                        {
                            // GetClickablePoint can throw for some elements; then no new point
                            // is stored and lastae still marks the element as seen.
                            curpx = (int)targetedControl.GetClickablePoint().X;
                            curpy = (int)targetedControl.GetClickablePoint().Y;

                            cursurnewpos = true;
                            mouseisinctrl = true;
                        }
                        catch // sometimes controls would cause a problem
                        {
                        }
                    }
                    else
                    {
                        cursurnewpos = false;
                    }
                }
                else
                {
                    lastae = null;
                    mouseisinctrl = false;
                    cursurnewpos = false;
                }
            }
            catch
            {
                // Any automation failure leaves every tracking field as it was until the next
                // tick.
                return;
            }

        }

        private void Timerctrltr_Tick(object sender, EventArgs e)
        {
            trackcontrols();
        }

        private void panel1_VisibleChanged(object sender, EventArgs e)
        {

        }

        private void Ctlrtrack_Load(object sender, EventArgs e)
        {

        }
    }
}
