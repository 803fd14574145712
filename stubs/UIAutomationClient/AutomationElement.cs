// Stand-in for Windows UI Automation: answers for the Windows Forms controls of this process only.
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public class ControlType
    {
        public static readonly ControlType Button = new ControlType();
        public static readonly ControlType CheckBox = new ControlType();
        public static readonly ControlType MenuItem = new ControlType();
        public static readonly ControlType ListItem = new ControlType();
        internal static readonly ControlType Other = new ControlType();

        private ControlType()
        {
        }
    }

    public class AutomationElement
    {
        private readonly Control control;

        private AutomationElement(Control control)
        {
            this.control = control;
        }

        /// <summary>The deepest visible control of a visible open form under the screen point.</summary>
        public static AutomationElement FromPoint(Point pt)
        {
            var screen = new System.Drawing.Point((int)pt.X, (int)pt.Y);
            foreach (Form form in Application.OpenForms)
            {
                if (!form.Visible || !form.Bounds.Contains(screen))
                    continue;
                Control found = form;
                Control child;
                while ((child = found.GetChildAtPoint(found.PointToClient(screen), GetChildAtPointSkip.Invisible)) != null)
                    found = child;
                return new AutomationElement(found);
            }
            return null;
        }

        public AutomationElementInformation Current
        {
            get { return new AutomationElementInformation(control); }
        }

        public Point GetClickablePoint()
        {
            Rect r = Current.BoundingRectangle;
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        public override bool Equals(object obj)
        {
            var other = obj as AutomationElement;
            return other != null && other.control == control;
        }

        public override int GetHashCode()
        {
            return control.GetHashCode();
        }

        public struct AutomationElementInformation
        {
            private readonly Control control;

            internal AutomationElementInformation(Control control)
            {
                this.control = control;
            }

            public ControlType ControlType
            {
                get
                {
                    // Only Button and CheckBox are told apart. MenuItem and ListItem are never
                    // returned, unlike UI Automation.
                    if (control is System.Windows.Forms.Button)
                        return ControlType.Button;
                    if (control is System.Windows.Forms.CheckBox)
                        return ControlType.CheckBox;
                    return ControlType.Other;
                }
            }

            public Rect BoundingRectangle
            {
                get
                {
                    // Client area only, while UI Automation gives the whole element's bounds.
                    System.Drawing.Rectangle r = control.RectangleToScreen(control.ClientRectangle);
                    return new Rect(r.X, r.Y, r.Width, r.Height);
                }
            }
        }
    }
}
