/*
 * Declares the state of the main window of a Kinect-based input tool: Windows Forms controls for
 * profiles, areas, actions, mouse, recording and advanced settings, the Kinect sensor and tracked
 * skeleton, and the counters, averages and flags that the frame handling shares across calls. It
 * also holds the SendInput flag values for building mouse and keyboard input. The only behaviour
 * defined here is disposal of the designer component container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Kinect;
using System.Management;

namespace KTOI
{
    public partial class Main : Form
    {
        /// <summary>
        /// Compile-time constant of 5; uses of it are inlined, so changing it needs a rebuild of
        /// whatever refers to it.
        /// </summary>
        const int minrecpoints = 5;
        // SendInput flags: mouse move, absolute coordinates, key up, scan code.
        const uint MouseeventfMove = 0x0001;
        /// <summary>
        /// These flags are combined with bitwise OR. For example, 0x0001 | 0x8000 = 0x8001 is a
        /// move whose coordinates are absolute, normalized to the 0..65535 range of the screen,
        /// rather than relative to the current cursor.
        /// </summary>
        const uint MouseeventfAbsolute = 0x8000;
        const uint KeyeventfKeyup = 0x0002;
        /// <summary>
        /// Combined as 0x0002 | 0x0008 = 0x000A, this releases a key identified by its hardware
        /// scan code, and the virtual-key field is then ignored.
        /// </summary>
        const uint KeyeventfScancode = 0x0008;

        /// <summary>
        /// Container for designer-created components that are not controls; whatever is added to it
        /// is disposed together with the form in Dispose.
        /// </summary>
        private IContainer components;
        private TabControl TBCmain;
        private TabPage TBgeneral;
        private Button Btnstartstop;
        private Label labels;
        private GroupBox groupBox2;
        private Label About;
        private Label label3;
        private ComboBox CBprofile;
        private GroupBox groupBox3;
        private Label label13;
        private ComboBox CBmode;
        private Button Btndeleteprf;
        private Button Btnnewprf;
        private TabPage TBarea;
        private PictureBox PBareaxy;
        private PictureBox PBareayz;
        private Label label19;
        private ComboBox CBareaname;
        private ComboBox CBarearto;
        private Label label20;
        private TabPage TBactions;
        private GroupBox groupBox4;
        private Label label21;
        private ComboBox CBtype;
        private CheckBox CBalta;
        private CheckBox CBshifta;
        private CheckBox CBctrla;
        private Label Labkeysela;
        private ComboBox CBkeya;
        private ComboBox CBactions;
        private Label label23;
        private Label Labtypekeya;
        private TextBox TBcodea;
        private Panel Panareayz;
        private Label Labyz;
        private Panel Panareaxy;
        private Label Labxy;
        /// <summary>
        /// Fully qualified because System.Threading is also imported and declares its own Timer, so
        /// the short name would be ambiguous. A Windows Forms timer raises Tick on the UI thread,
        /// which lets its handler touch controls directly.
        /// </summary>
        private System.Windows.Forms.Timer Timergen;
        private Panel Panxy;
        private Panel Panyz;
        private CheckBox CBtest;
        private ListBox LBtest;
        private PictureBox PBgridxy;
        private PictureBox PBgridyz;
        /// <summary>
        /// Same qualification as Timergen, for the same Timer name clash.
        /// </summary>
        private System.Windows.Forms.Timer Timerclik;
        private CheckBox CBgetplsize;
        private Label Labhipcenter;
        private Label Labshcenter;
        private ToolTip ToolTip1;
        private TabPage TBadvanced;
        private Panel Panadvanced;
        private DataGridView DGVregv;
        private DataGridViewTextBoxColumn colname;
        private DataGridViewTextBoxColumn colvalue;
        private Button Btnapply;
        private Button Btnredef;
        private TextBox TBfileadd;
        private Button Btnbrowse;
        private Panel Panfilebrowse;
        private Panel pankeyopt;
        private Label label6;
        private ComboBox CBtrackmode;
        private Panel Panmwheel;
        private Label label7;
        private ComboBox CBmwheeld;
        private Label labwinname;
        private Label Labexeadd;
        private CheckBox CBgtinfo;
        private TabPage TBmouse;
        private GroupBox groupBox1;
        private CheckBox CBusma;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private TrackBar TBzarad;
        private Label label8;
        private Label label11;
        private TrackBar TBmsensec;
        private Label label2;
        private TrackBar TBmtsen;
        private Label label4;
        private ComboBox CBmousemode;
        private Label label1;
        private ComboBox CBmousehandsel;
        private Label label9;
        private Label label5;
        private CheckBox CBchkactw;
        private Button Btnexport;
        private Button Btnimport;
        public OpenFileDialog OFDgeneral;
        private TabPage TBrecord;
        private PictureBox PBrecordxy;
        private Label label10;
        private ComboBox CBrecjtype;
        private PictureBox PBrecordyz;
        private TrackBar TBrecend;
        private Label label14;
        private Label label12;
        private Panel Panrecord;
        private Label label16;
        private Label label15;
        private TrackBar TBrecstart;
        /// <summary>
        /// Qualified for the same reason as the other form timers.
        /// </summary>
        private System.Windows.Forms.Timer Timerrec;
        private Label label17;
        private CheckBox CBusez;
        private CheckBox CBusey;
        private CheckBox CBusex;
        private Label label18;
        /// <summary>
        /// Qualified for the same reason as the other form timers.
        /// </summary>
        private System.Windows.Forms.Timer Timerfps;
        private Button Btnrecsave;
        private Label label24;
        private Button Btnrecdelete;
        private ComboBox CBrecname;
        private TrackBar TBrecdevsen;
        private TrackBar TBrecpathsen;
        private Label label25;
        private Label Labfps;
        private CheckBox CBctrltr;

        private int recactstartid;
        private JointType recodjt;
        private int recordstate;
        private Bitmap pbrecordxybmp;
        private Bitmap pbrecordyzbmp;
        /// <summary>
        /// One Rectrackinfo entry per element; the array is null until it is assigned.
        /// </summary>
        private Rectrackinfo[] rectrinf;
        private KinectSensor sensor;
        private bool sfreventset;
        /// <summary>
        /// Skeleton chosen from the sensor's frames; it is null until a skeleton has been assigned.
        /// </summary>
        private Skeleton skelactive;
        private int activeareatoproc;
        private bool mousehandselected;
        private int mouseareaind;
        private int mouseareaindsec;
        private int lastmouseare;
        private int lastselectedprofile;
        private int lastselareaname;
        private int lastselactkey;
        private bool saveprf;
        private bool savearea;
        private bool saveactkey;
        private int analyzemode;
        private float mousescrmulx;
        private float mousescrmuly;
        private float mousesecmx;
        private float mousesecmy;
        private int mousex;
        private int mousey;
        private int mousez;
        private int mousezctrl;
        private int mousepoints;
        private int mousemovemode;
        private int mousemoveavgpoints;
        private bool getfixpos;
        private int onesectimercnt;
        private string onesecmsg;
        private int fixposavgcnt;
        private int startsendcmdid;
        private int stopsendcmdid;
        private bool appactivated;
        /// <summary>
        /// Static, so one value is shared by every Main instance and is reachable from other
        /// classes without a form reference. SkeletonPoint is a struct, so reading it yields a
        /// copy.
        /// </summary>
        public static SkeletonPoint fixpos;
        private int activeuserid;
        private int activeuseridchcnt;
        private int usersizeavg;
        private int usersizecnt;
        private int usershcenter;
        private int userhipcenter;
        private float mindisfromsensore;
        /// <summary>
        /// Window handle held as IntPtr; its default is IntPtr.Zero until a window is found.
        /// </summary>
        private IntPtr targetwindowhan;
        private int framepersec;

        /// <summary>
        /// Standard dispose pattern. When disposing is true, the call came from Dispose(), and the
        /// components container is released. When it is false, the call came from finalization, and
        /// managed objects are left alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null when the designer added nothing to it, hence the check.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Called last so the base Form can also release its child controls and window handle
            // after the form's own components are gone.
            base.Dispose(disposing);
        }
    }
}
