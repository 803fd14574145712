using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Kinect;
using System.Runtime.InteropServices;

namespace KTOI
{
    /// <summary>
    /// Static data that are shared across application form
    /// </summary>
    class Appdata
    {
        //Control the movement of the mouse (more smooth) 
        public const int ctrltrmousemovediv = 3;
        /// <summary>
        /// Milliseconds used as a time limit when toggling the mouse pointer.
        /// </summary>
        public const int mousepointertogtimelimit = 500;
        /// <summary>
        /// Milliseconds used as a time limit when executing an application.
        /// </summary>
        public const int appexetimelimite = 5000;
        public const int userpicfloormargin = 10;
        public const int minboxsize = 20;
        
        //DetectObj return codes
        public const int jtenteredinbox = 1;
        public const int jtremainedinbox = 2;
        public const int jtleftthebox = 4;
        //ReceiveAnalysis mode
        public const int analmodektoi = 1;
        public const int analmodesendmsg = 2;
        public const int analmodegetfix = 3;
        public const int analmodegetplsize = 4;
        public const int analmoderecord = 5;
        //Application state
        public const int appstateini = 1;
        public const int appstaterunnig = 2;
        public const int appstatestartsim = 3;
        public const int appstateterminating = 4;

        public const int stateini = 1;
        /// <summary>
        /// keymodegame and keymodenormal are the values of keymode; keymodeclick, keymodedown and
        /// keymodeup are the modes senddevicemsg takes: click, press and release.
        /// </summary>
        public const int keymodegame = 0;
        public const int keymodenormal = 1;
        public const int keymodedown = 2;
        public const int keymodeup = 3;
        public const int keymodeclick = 1;

        /// <summary>
        /// As a C# literal this is the four characters backslash, ']', ';' and '['. Changing it
        /// makes stored profile lines split differently.
        /// </summary>
        public const string strseprator = "\\];[";
        public const string appname = "KTOI";
        /// <summary>
        /// Registry key under the current user where the settings named in regnames are kept.
        /// </summary>
        public const string appregpath = @"HKEY_CURRENT_USER\SOFTWARE\" + appname;

        /// <summary>
        /// Current setting values as strings, indexed the same way as regnames.
        /// </summary>
        public static string[] regval;
        /// <summary>
        /// Setting names, parallel by index with regdefval, regvaldec, regvaltoltip, regvalmin and
        /// regvalmax. All six arrays hold 26 entries, so adding, removing or reordering one entry
        /// must be done in all six.
        /// </summary>
        public static string[] regnames = { "regver", 
                                            "NumberOfMouseMoveAvragePoints", 
                                            "HandsTouchRad", 
                                            "WaveHandXMin",
                                            "WaveHandStep",
                                            "WaveHandTimeLimit",
                                            "NoTToWaveHand",
                                            "ButtonMulX",
                                            "ButtonMulY",
                                            "MPMouseWheel",
                                            "KeyTapTime",
                                            "UserinfoSt",
                                            "UserHeight",
                                            "UserShoulderSenter",
                                            "UserHipCenter",
                                            "Correction",
                                            "JitterRadius",
                                            "MaxDeviationRadius",
                                            "Prediction",
                                            "Smoothing",
                                            "SweepHandTimeLimit",
                                            "SweepHandStep",
                                            "SweepHandMinDistance",
                                            "MinDisFromSensor",
                                            "MinDisFromSensoreSeat",
                                            "BoxMarginMul"
                                          };


        /// <summary>
        /// Default values stored as invariant strings, one per regnames entry.
        /// </summary>
        static public string[] regdefval =
                                  { "2.0",  //app version
                                    "5",    //number of mouse moves saved to avrage
                                    "0.03",  //radios used to detect hand touch
                                    "0.15",  //distance traveled to perform dragging
                                    "0.04" , //distance traveled to set new starting poing for dragging
                                    "3000",  //time that should pass before a successful wave gesture
                                    "4",  //number of right and left sweeps to perform the wave gesture
                                    "100",  //mouse mapping multiplier ,width
                                    "100",  // "" ,height 
                                    "0.05",  //MP mousewheel factor
                                    "100",   //Key tap time in ms codes only
                                    "0","0","0","0", //User info, not implemented
                                    "0.5", //Kinect sensor correction Parameter
                                    "0.2", //Kinect sensor jitter-reduction  Parameter
                                    "0.04",//Kinect sensor maximum deviation  Parameter
                                    "0.0", //Kinect sensor prediction Parameter
                                    "0.1", //Kinect sensor smoothing Parameter
                                    "800", //Sweep hand time limit 
                                    "0.04", //sweep hand step
                                    "0.25",//Sweep hand minimum distance
                                    "0.8",//Minimum distance from sensor
                                    "0.4",//Minimum distance from sensor (Seated mode)
                                    "1" //Box margin multiplier 

                                  };

        /// <summary>
        /// Labels shown for each setting. An empty label sits on entries that have no range in
        /// regvalmin and regvalmax.
        /// </summary>
        static public string[] regvaldec = 
                                  { "",  //app version
                                    "Mouse stability",    //number of mouse moves saved to avrage
                                    "Hand clasping distance",  //radios used to detect hand touch
                                    "Wave hand minimum distance X",  //distance traveled to perform dragging
                                    "" , //distance traveled to set new starting poing for dragging
                                    "Wave hand time limit",  //time that should pass before a successful wave gesture
                                    "Number of sweeps to perform wave hand",  //number of right and left sweeps to perform the wave gesture
                                    "",  //mouse mapping multiplier ,width
                                    "", // "" ,height 
                                    "Mouse wheel click per distance",  //MP mousewheel factor
                                    "",   //Key tap time in ms codes only
                                    "","","","", //User info, not implemented
                                    "Kinect sensor correction parameter", //Kinect sensor correction Parameter
                                    "Kinect sensor jitter-reduction radius parameter", //Kinect sensor jitter-reduction  Parameter
                                    "Kinect sensor maximum deviation radius parameter",//Kinect sensor maximum deviation  Parameter
                                    "Kinect sensor prediction parameter", //Kinect sensor prediction Parameter
                                    "Kinect sensor smoothing parameter", //Kinect sensor smoothing Parameter
                                    "Sweep hand time limit", //Sweep hand time limit 
                                    "", //sweep hand step
                                    "Sweep hand minimum distance",//Sweep hand minimum distance
                                    "Minimum distance from sensor", //Minimum distance from sensor
                                    "Minimum distance from sensor (Seated mode)",//Minimum distance from sensor (Seated mode)
                                    "Box margin multiplier"//Box margin multiplier     
                                  };
        /// <summary>
        /// Tooltip text per setting. The ranges quoted here must match regvalmin and regvalmax at
        /// the same index.
        /// </summary>
        static public string[] regvaltoltip =
                                  { "",  //app version
                                    "Specify the mouse stability by entering a number between 1 and 20. Default value is 5.",    //number of mouse moves saved to avrage
                                    "Enter a number between 0.01 and 0.05 for hand clasping distance. Default value is 0.03.",  //radios used to detect hand touch
                                    "Enter a number between 0.1 and 0.3 for wave hand minimum distance X. Default value is 0.15.",  //distance traveled to perform dragging
                                    "" , //distance traveled to set new starting poing for dragging
                                    "Enter a number between 1000 and 5000 for wave hand time limit in milliseconds. Default value is 3000.",  //time that should pass before a successful wave gesture
                                    "Enter a number between 2 and 6 to specify how many times you move your hand left and right to do the gesture.",  //number of right and left sweeps to perform the wave gesture
                                    "",  //mouse mapping multiplier ,width
                                    "", // "" ,height 
                                    "Enter a number between 0.03 and 0.1 for Mouse wheel click per distance. Default value is 0.05.",  //MP mousewheel factor
                                    "", //Key tap time in ms codes only
                                    "","","","",//User info, not implemented
                                    "Set the amount of correction, in the range [0.0, 1.0] inclusive. The default value is 0.5 m. ", //Kinect sensor correction Parameter
                                    "Set the jitter-reduction radius, in meters. The jitter radius is a number >= 0, whose default value is 0.2m.", //Kinect sensor jitter-reduction  Parameter
                                    "Set the maximum radius in meters. The maximum deviation value is >= 0, with a default value of 0.04 m.",//Kinect sensor maximum deviation  Parameter
                                    "Sets the number of frames to predict into the future, which is a number >= 0, whose default value is 0.0m.", //Kinect sensor prediction Parameter
                                    "Set the smoothing parameter, which is in the range [0.0, 1.0] inclusive. The default value is 0.1m.",//Kinect sensor smoothing Parameter
                                    "Enter a number between 500 and 1500 for Sweep hand time limit in milliseconds. Default value is 800.", //Sweep hand time limit 
                                    "", //sweep hand step
                                    "Enter a number between 0.1 and 0.4 for Sweep hand minimum distance. Default value is 0.25",//Sweep hand minimum distance
                                    "Enter a number between 0.8 and 2 for Minimum distance from sensor. Default value is 0.8", //Minimum distance from sensor
                                    "Enter a number between 0.4 and 2 for Minimum distance from sensor in seated mode. Default value is 0.4",//Minimum distance from sensor (Seated mode)
                                    "Enter a number between 0.5 and 2 for Box margin multiplier. Default value is 1" //Box margin multiplier 
                                  };

        /// <summary>
        /// Lower bound per setting. An entry where both min and max are 0 has no range given.
        /// </summary>
        static public float[] regvalmin =
                                  { 0,  //app version
                                    1,    //number of mouse moves saved to avrage
                                    0.01F,  //radios used to detect hand touch
                                    0.1F,  //distance traveled to perform dragging
                                    0 , //distance traveled to set new starting poing for dragging
                                    1000,  //time that should pass before a successful wave gesture
                                    2,  //number of right and left sweeps to perform the wave gesture
                                    0,  //mouse mapping multiplier ,width
                                    0, // "" ,height 
                                    0.03F,  //MP mousewheel factor
                                    0,   //Key tap time in ms codes only
                                    0,0,0,0, //User info, not implemented
                                    0, //Kinect sensor correction Parameter
                                    0, //Kinect sensor jitter-reduction  Parameter
                                    0, //Kinect sensor maximum deviation  Parameter
                                    0, //Kinect sensor prediction Parameter
                                    0, //Kinect sensor smoothing Parameter
                                    500, //Sweep hand time limit 
                                    0, //sweep hand step
                                    0.1F,//Sweep hand minimum distance
                                    0.8F,//Minimum distance from sensor
                                    0.4F,//Minimum distance from sensor (Seated mode)
                                    0.5F//Box margin multiplier
                                  };

        /// <summary>
        /// Upper bound per setting, at the same index as regvalmin. For example, index 1 allows a
        /// mouse stability of 1 to 20.
        /// </summary>
        static public float[] regvalmax =
                                  { 0,  //app version
                                    20,    //number of mouse moves saved to avrage
                                    0.05F,  //radios used to detect hand touch
                                    0.3F,  //distance traveled to perform dragging
                                    0 , //distance traveled to set new starting poing for dragging
                                    5000,  //time that should pass before a successful wave gesture
                                    6,  //number of right and left sweeps to perform the wave gesture
                                    0,  //mouse mapping multiplier ,width
                                    0, // "" ,height 
                                    0.1F,  //MP mousewheel factor
                                    0,   //Key tap time in ms codes only
                                    0,0,0,0, //User info, not implemented
                                    1, //Kinect sensor correction Parameter
                                    10, //Kinect sensor jitter-reduction  Parameter
                                    10, //Kinect sensor maximum deviation  Parameter
                                    10, //Kinect sensor prediction Parameter
                                    1, //Kinect sensor smoothing Parameter
                                    1500, //Sweep hand time limit 
                                    0, //sweep hand step
                                    0.4F,//Sweep hand minimum distance
                                    2F,//Minimum distance from sensor
                                    2F,//Minimum distance from sensor (Seated mode)
                                    2F//Box margin multiplier
                                  };

        /// <summary>
        /// Folder that holds the profile file and the recorded-data file. It must be set before any
        /// load or save in profilemgr or Recactfile.
        /// </summary>
        public static string appdatapath;
        public static int appstate;
        public static int screenw;
        public static int screenh;
        /*0=send scanncode
                 1=normal
                 2=send scanncode down
                 3=send scanncode up*/
        public static int keymode;
        /// <summary>
        /// Input tuning values copied from the settings at run time.
        /// </summary>
        public static int zeroarearad;
        public static int nottowavehand;
        public static int keytaptime;
        public static float buttonmulx;
        public static float buttonmuly;
        public static float mpermousewheel;

        /// <summary>
        /// Per-area action tables, filled at run time.
        /// </summary>
        public static int[] specialact;
        public static keyinfo[] actkia;
        public static Area[] areas;

        /// <summary>
        /// Virtual key Names
        /// </summary>
        public static string[] vknames=
        {"None",
         "Start sending commands",
         "Stop sending commands",
         "Execute an application",
         "Enable mouse pointer",
         "Disable mouse pointer",
         "Enable/Disable mouse pointer",
         "MOUSE LEFT BUTTON",
         "MOUSE RIGHT BUTTON",
         "MOUSE MIDDLE BUTTON",
         "MOUSE WHEEL",
         "RETURN",
         "ESCAPE",
         "TAB",
         "ARROW KEY LEFT",
         "ARROW KEY UP",
         "ARROW KEY RIGHT",
         "ARROW KEY DOWN",
         "F1", 
         "F2", 
         "F3", 
         "F4", 
         "F5",
         "F6",
         "F7",
         "F8",
         "F9",
         "F10",
         "F11",
         "F12",
         "NUMPAD0",
         "NUMPAD1",
         "NUMPAD2",
         "NUMPAD3",
         "NUMPAD4",
         "NUMPAD5",
         "NUMPAD6",
         "NUMPAD7",
         "NUMPAD8",
         "NUMPAD9",
         "LWIN",
         "RWIN",
         "SPACEBAR",
         "PAGE UP",
         "PAGE DOWN",
         "END",
         "HOME"};

        /// <summary>
        /// Virtual key codes
        /// </summary>
        public static int[]  vkcodes=
        {  0,
           -101,
           -102,
           -103,
           -104,
           -105,
           -106,
           -1,
           -2,
           -3,
           -4,
           0x0D,
           0x1B,
           0x09,
           0x25,
           0x26,
           0x27,
           0x28,
           0x70, //F1
           0x71, //F2
           0x72, //F3
           0x73, //F4
           0x74, //F5
           0x75, //F6
           0x76, //F7
           0x77, //F8
           0x78, //F9
           0x79, //F10
           0x7A, //11
           0x7B, //F12
           0x60, //NUMPAD0
           0x61, //NUMPAD1
           0x62, //NUMPAD2
           0x63, //NUMPAD3
           0x64, //NUMPAD4
           0x65, //NUMPAD5
           0x66, //NUMPAD6
           0x67, //NUMPAD7
           0x68, //NUMPAD8
           0x69, //NUMPAD9
           0x5B, //LWIN
           0x5C, //RWIN
           0x20,
           0x21,
           0x22,
           0x23,
           0x24};

        /// <summary>
        /// Gesture mode virtual keys
        /// </summary>
        public static string[] gknames=
        {"None",
         "Start sending commands",
         "Stop sending commands",
         "Enable mouse pointer",
         "Disable mouse pointer",
         "Enable/Disable mouse pointer",
         "MOUSE LEFT BUTTON",
         "MOUSE RIGHT BUTTON",
         "MOUSE MIDDLE BUTTON",
         "MOUSE WHEEL",
         ".",
         "0",
         "1",
         "2",
         "3",
         "4",
         "5",
         "6",
         "7",
         "8",
         "9",
         "A",
         "'",
         "APPS",
         "ARROW KEY DOWN",
         "ARROW KEY LEFT",
         "ARROW KEY RIGHT",
         "ARROW KEY UP",
         "B",
         "\\",
         "BACKSPACE",
         "C",
         "CAPS LOCK",
         "COLON",
         "COMMA",
         "D",
         "DELETE",
         "E",
         "END",
         "EQUALS",
         "ESCAPE",
         "F",
         "F1",
         "F10",
         "F11",
         "F12",
         "F13",
         "F14",
         "F15",
         "F2",
         "F3",
         "F4",
         "F5",
         "F6",
         "F7",
         "F8",
         "F9",
         "G",
         "GRAVE",
         "H",
         "HOME",
         "I",
         "INSERT",
         "J",
         "K",
         "L",
         "LALT",
         "LBRACKET",
         "LCONTROL",
         "LSHIFT",
         "LWIN",
         "M",
         "MAIL",
         "MEDIASELECT",
         "MEDIASTOP",
         "MINUS",
         "MUTE",
         "MYCOMPUTER",
         "N",
         "NEXTTRACK",
         "NUMLOCK",
         "NUMPAD -",
         "NUMPAD *",
         "NUMPAD .",
         "NUMPAD /",
         "NUMPAD +",
         "NUMPAD0",
         "NUMPAD1",
         "NUMPAD2",
         "NUMPAD3",
         "NUMPAD4",
         "NUMPAD5",
         "NUMPAD6",
         "NUMPAD7",
         "NUMPAD8",
         "NUMPAD9",
         "NUMPADCOMMA",
         "NUMPADENTER",
         "NUMPADEQUALS",
         "O",
         "P",
         "Page Down",
         "Page Up",
         "PAUSE",
         "PLAYPAUSE",
         "POWER",
         "Q",
         "R",
         "RALT",
         "RBRACKET",
         "RCONTROL",
         "RETURN",
         "RSHIFT",
         "RWIN",
         "S",
         "SCROLL",
         "SEMICOLON",
         "SLASH",
         "SLEEP",
         "SPACE",
         "STOP",
         "SYSRQ",
         "T",
         "TAB",
         "U",
         "UNDERLINE",
         "V",
         "VOLUMEDOWN",
         "VOLUMEUP",
         "W",
         "WAKE",
         "WEBBACK",
         "WEBFAVORITES",
         "WEBFORWARD",
         "WEBHOME",
         "WEBREFRESH",
         "WEBSEARCH",
         "WEBSTOP",
         "X",
         "Y",
         "Z"};

        /// <summary>
        /// DirectX Scan codes
        /// </summary>
        public static int[] gkcodes=
        { 0,
          -101,
          -102,
          -104,
          -105,
          -106,
          -1,
          -2,
          -3,
          -4,
          1076,//VK_DECIMAL
          1035,//VK_0
          1026,//VK_1
          1027,//VK_2
          1028,//VK_3
          1029,//VK_4
          1030,//VK_5
          1031,//VK_6
          1032,//VK_7
          1033,//VK_8
          1034,//VK_9
          1054,//VK_A
          1064,//VK_APOSTROPHE
          1245,//VK_APPS
          1232,    //VK_DOWN
          1227,    //VK_LEFT
          1229,    //VK_RIGHT
          1224,    //VK_UP
          1072,//VK_B
          1067,//VK_BACKSLASH
          1038,    //VK_BACK
          1070,//VK_C
          1082,//VK_CAPITAL
          1170,//VK_COLON
          1075,//VK_COMMA
          1056,//VK_D
          1235,//VK_DELETE
          1042,//VK_E
          1231,//VK_END
          1037,//VK_EQUALS
          1025,//VK_ESCAPE
          1057,//VK_F
          1083,//VK_F1
          1092,//VK_F10
          1111,//VK_F11
          1112,//VK_F12
          1124,//VK_F13
          1125,//VK_F14
          1126,//VK_F15
          1084,//VK_F2
          1085,//VK_F3
          1086,//VK_F4
          1087,//VK_F5
          1088,//VK_F6
          1089,//VK_F7
          1090,//VK_F8
          1091,//VK_F9
          1058,//VK_G
          1065,//VK_GRAVE
          1059,//VK_H
          1223,    //VK_HOME
          1047,//VK_I
          1234,    //VK_INSERT
          1060,//VK_J
          1061,//VK_K
          1062,//VK_L
          1080,    //VK_LMENU
          1050,//VK_LBRACKET
          1053,    //VK_LCONTROL
          1066,    //VK_LSHIFT
          1243,    //VK_LWIN
          1074,//VK_M
          1260,//VK_MAIL
          1261,//VK_MEDIASELECT
          1188,//VK_MEDIASTOP
          1036,//VK_MINUS - KEYBOARD MINUS
          1184,//VK_MUTE
          1259,//VK_MYCOMPUTER
          1073,//VK_N
          1177,//VK_NEXTTRACK
          1093,//VK_NUMLOCK
          1098,//VK_NUMPADMINUS
          1079,//VK_NUMPADMUL
          1107,//VK_NUMPADPERIOD
          1205,//VK_NUMPADSLASH
          1102,//VK_NUMPADPLUS
          1106,//VK_NUMPAD0
          1103,//VK_NUMPAD1
          1104,//VK_NUMPAD2
          1105,//VK_NUMPAD3
          1099,//VK_NUMPAD4
          1100,//VK_NUMPAD5
          1101,//VK_NUMPAD6
          1095,//VK_NUMPAD7
          1096,//VK_NUMPAD8
          1097,//VK_NUMPAD9
          1203,//VK_NUMPADCOMMA
          1180,//VK_NUMPADENTER
          1165,//VK_NUMPADEQUALS
          1048,//VK_O
          1049,//VK_P
          1233,    //VK_NEXT
          1225,    //VK_PRIOR
          1221,    //VK_PAUSE
          1186,//VK_PLAYPAUSE
          1246,//VK_POWER
          1040,//VK_Q
          1043,//VK_R
          1208,    //VK_RMENU
          1051,//VK_RBRACKET
          1181,    //VK_RCONTROL
          1052,//VK_RETURN
          1078,    //VK_RSHIFT
          1244,    //VK_RWIN
          1055,//VK_S
          1094,//VK_SCROLL
          1063,//VK_SEMICOLON
          1077,//VK_SLASH

          1247,//VK_SLEEP
          1081,//VK_SPACE
          1173,//VK_STOP
          1207,//VK_SYSRQ - ... DEPRECATED ... DO NOT USE
          1044,//VK_T
          1039,//VK_TAB
          1046,//VK_U
          1171,//VK_UNDERLINE
          1071,//VK_V
          1198,//VK_VOLUMEDOWN
          1200,//VK_VOLUMEUP
          1041,//VK_W
          1251,//VK_WAKE
          1258,//VK_WEBBACK
          1254,//VK_WEBFAVORITES
          1257,//VK_WEBFORWARD
          1202,//VK_WEBHOME
          1255,//VK_WEBREFRESH
          1253,//VK_WEBSEARCH
          1256,//VK_WEBSTOP
          1069,//VK_X
          1045,//VK_Y
          1068};//VK_Z

#region Area props

        //Joints in seated mode
        public static JointType[] seatedmodejtype = new JointType[]{    JointType.HandLeft,
                                                                        JointType.HandRight,
                                                                        JointType.ElbowLeft,
                                                                        JointType.ElbowRight,
                                                                        JointType.Head,
                                                                        JointType.ShoulderCenter,
                                                                        JointType.ShoulderLeft,
                                                                        JointType.ShoulderRight,
                                                                        JointType.WristLeft,
                                                                        JointType.WristRight};

        /// <summary>
        /// Joint that drives each of the body areas 1 to 36, in the same order as the first 36
        /// names in areanames.
        /// </summary>
        public static JointType[] actarea=new JointType[]{JointType.HandLeft,
                                                          JointType.HandLeft,
                                                          JointType.HandLeft,
                                                          JointType.HandLeft,
                                                          JointType.HandLeft,
                                                          JointType.HandRight,
                                                          JointType.HandRight,
                                                          JointType.HandRight,
                                                          JointType.HandRight,
                                                          JointType.HandRight,
                                                          JointType.HipLeft,
                                                          JointType.HipLeft,
                                                          JointType.HipRight,
                                                          JointType.HipRight,
                                                          JointType.HipCenter,
                                                          JointType.HipCenter,
                                                          JointType.HipCenter,
                                                          JointType.HipCenter,
                                                          JointType.HipCenter,
                                                          JointType.HipCenter,
                                                          JointType.FootLeft,
                                                          JointType.FootLeft,
                                                          JointType.FootLeft,
                                                          JointType.FootLeft,
                                                          JointType.FootLeft,
                                                          JointType.FootRight,
                                                          JointType.FootRight,
                                                          JointType.FootRight,
                                                          JointType.FootRight,
                                                          JointType.FootRight,
                                                          JointType.KneeLeft,
                                                          JointType.KneeLeft,
                                                          JointType.KneeRight,
                                                          JointType.KneeRight,
                                                          JointType.Head,
                                                          JointType.Head}; 

        /// <summary>
        /// Margin per area in sensor units (the tooltips give distances in meters).
        /// </summary>
        public static float[] boxmargines=new float[]{0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.02F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.03F,
                                                      0.03F,
                                                      0.03F,
                                                      0.03F,
                                                      0.03F,
                                                      0.03F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F,
                                                      0.05F};

        /// <summary>
        /// Display names. The first 36 are joint-bound areas matching actarea; the rest are
        /// gestures and the two mouse entries.
        /// </summary>
        public static string[] areanames=new string[]{"Area 1 (Left hand)",
                                                      "Area 2 (Left hand)",
                                                      "Area 3 (Left hand)",
                                                      "Area 4 (Left hand)",
                                                      "Area 5 (Left hand)",
                                                      "Area 6 (Right hand)",
                                                      "Area 7 (Right hand)",
                                                      "Area 8 (Right hand)",
                                                      "Area 9 (Right hand)",
                                                      "Area 10 (Right hand)",
                                                      "Area 11 (Hip Left)",
                                                      "Area 12 (Hip Left)",
                                                      "Area 13 (Hip Right)",
                                                      "Area 14 (Hip Right)",
                                                      "Area 15 (Hip center)",
                                                      "Area 16 (Hip center)",
                                                      "Area 17 (Hip center)",
                                                      "Area 18 (Hip center)",
                                                      "Area 19 (Hip center)",
                                                      "Area 20 (Hip center)",
                                                      "Area 21 (Left Foot)",
                                                      "Area 22 (Left Foot)",
                                                      "Area 23 (Left Foot)",
                                                      "Area 24 (Left Foot)",
                                                      "Area 25 (Left Foot)",
                                                      "Area 26 (Right Foot)",
                                                      "Area 27 (Right Foot)",
                                                      "Area 28 (Right Foot)",
                                                      "Area 29 (Right Foot)",
                                                      "Area 30 (Right Foot)",
                                                      "Area 31 (Left Knee)",
                                                      "Area 32 (Left Knee)",
                                                      "Area 33 (Right Knee)",
                                                      "Area 34 (Right Knee)",
                                                      "Area 35 (Head)",
                                                      "Area 36 (Head)",
                                                      "Wave Left Hand",
                                                      "Wave Right Hand",
                                                      "Hand Clasping",
                                                      "Sweep left, left hand",
                                                      "Sweep right, left hand",
                                                      "Sweep up, left hand",
                                                      "Sweep down, left hand",
                                                      "Sweep forward, left hand",
                                                      "Sweep backward, left hand",
                                                      "Sweep left, right hand",
                                                      "Sweep right, right hand",
                                                      "Sweep up, right hand",
                                                      "Sweep down, right hand",
                                                      "Sweep forward, right hand",
                                                      "Sweep backward, right hand",
                                                      "Mouse First",
                                                      "Mouse Second"};


        /// <summary>
        /// Names of the gesture and mouse entries, listed in a different order from areanames. Look
        /// entries up by name rather than by position.
        /// </summary>
        public static string[] areanamestoresetfull=new string[]{
                                                      "Wave Left Hand",
                                                      "Wave Right Hand",
                                                      "Hand Clasping",
                                                      "Sweep left, left hand",
                                                      "Sweep right, left hand",
                                                      "Sweep up, left hand",
                                                      "Sweep down, left hand",                                                        
                                                      "Sweep left, right hand",
                                                      "Sweep right, right hand",
                                                      "Sweep up, right hand",
                                                      "Sweep down, right hand",
                                                      "Mouse First",
                                                      "Sweep forward, left hand",
                                                      "Sweep backward, left hand",                                                        
                                                      "Sweep forward, right hand",
                                                      "Sweep backward, right hand"};

        /// <summary>
        /// Joint that moves the pointer; buttonhand is the other hand.
        /// </summary>
        public static JointType mousehand=JointType.HandRight;
        public static JointType buttonhand = JointType.HandLeft; 
#endregion Area props 
    }

    /// <summary>
    /// One bound action: a key or mouse code with modifier flags and per-action state.
    /// </summary>
    public struct keyinfo
    {
        /// <summary>
        /// Negative values are application or mouse commands, as in vkcodes and gkcodes; zero means
        /// none.
        /// </summary>
        public int code;    //DKVcode or scan code or mouse activity code
        public Boolean shift, alt, ctrl;    //do same activity with CTRLshiftAlt + key
        /*0=click mouse as many times as waves detected with AutoRClickTime interval 
         *  (or click a single key)
          1=mouse left(right) button down
          2= mouse left(right) up event
          3= changed*/
        public int status;  //manipulates mouse buttuns event
        /// <summary>
        /// Keyboard state, kept separate from status so mouse and key tracking do not overwrite
        /// each other.
        /// </summary>
        public int keystatus; //status for keyboard only
        /*0=no extra options, just click
          1=Left+right+middle mouseclick
          2=Down
          3=UP
          4=MP3 mode (mouse position=mouse wheel)
          5=Key states*/
        public int type;
        /// <summary>
        /// When set, the command is sent only when the game does not allow it, which is used for
        /// the game pause key.
        /// </summary>
        public Boolean timel;   //send command only when game not allowed it
                                //used to send game pause key
        public string param;    //Generic param for action
        /// <summary>
        /// Generic integer parameter. tagfloat is scratch state kept between frames.
        /// </summary>
        public int paramint;    //Generic integer param for action
        public float tagfloat; //temporary variable

    }

    /// <summary>
    /// Structure representin an area 
    /// </summary>
    public struct Area
    {
        /// <summary>
        /// A body-relative box. p is its current position and sx, sy, sz are its size.
        /// </summary>
        public Boolean active;              //area is active
        public SkeletonPoint p;            //Current postion (updated each (trackupdatetime) ,x,y only usded) 
        public float sx,sy,sz;  //Dimensions of area X,Y,Z
        /// <summary>
        /// When set, the box follows the torso instead of staying fixed in space.
        /// </summary>
        public Boolean relatefix;   //Make this area always reallted to torso
        public JointType jtype;     //which joint represent this area
        /// <summary>
        /// When false, the area is skipped in seated mode.
        /// </summary>
        public Boolean seat;        //Area active in seated mode?
    }

    /// <summary>
    /// Structure representin rectract traking info
    /// </summary>    
    public struct Rectrackinfo
    {
        /// <summary>
        /// Tracking state for a recorded movement.
        /// </summary>
        public SkeletonPoint dif; //the difference between previous point and current one
        public SkeletonPoint cur; //current point (Saved point where recongition occurs)
        /// <summary>
        /// Index of cur within the recorded point list.
        /// </summary>
        public int curpind;         //Postion of current point in array
        /// <summary>
        /// The start point is moved once the hand travels far, so a long wave does not keep
        /// measuring from the first point.
        /// </summary>
        public Boolean startpointset;   //has init point been set before (used by linear move)
                                        //when walking wave gesture we need to set new start point when hand reaches far distance not to depend in movment on original start point
    }

    /// <summary>
    /// Structure representin rectract info
    /// </summary>
    public struct Recactinfo
    {
        /// <summary>
        /// Settings for recording one joint's path.
        /// </summary>
        public Boolean x,y,z;   //draw on this axis?
        public JointType jtype; //which joint track
        /// <summary>
        /// The radius is kept squared so it can be compared with squared distances without a square
        /// root. For example, a radius of 0.03 gives 0.0009.
        /// </summary>
        public float dissenp2;  //squre of radius (Square reactangle to avoid using .NET sqrt that take more time)
        /// <summary>
        /// Number of points kept in recpoints.
        /// </summary>
        public int pointsen;    //number of points to save
        public List<SkeletonPoint> recpoints;   //collect this points for drawing
    }


    #region User32 input api

    /// <summary>
    /// Native mouse input record. Field order and types must match the Windows SendInput layout, so
    /// do not reorder fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        IntPtr dwExtraInfo;
    }

    /// <summary>
    /// Native keyboard input record. wVk is a virtual key and wScan is a scan code; which one
    /// applies depends on dwFlags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KEYBDINPUT
    {
        public ushort wVk;
        public ushort wScan;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }

    /// <summary>
    /// Native hardware input record, present so the union below has its full size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HARDWAREINPUT
    {
        uint uMsg;
        ushort wParamL;
        ushort wParamH;
    }

    /// <summary>
    /// Tagged union for SendInput. mi, ki and hi share the same bytes, so only the member matching
    /// type is meaningful. In a 64-bit process the union follows type at offset 8, the alignment of
    /// its IntPtr fields.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUT
    {
        /// <summary>
        /// Selects which union member is read: 0 for mouse, 1 for keyboard, 2 for hardware.
        /// </summary>
        [FieldOffset(0)]
        public int type;
        [FieldOffset(8)]
        public MOUSEINPUT mi;
        [FieldOffset(8)]
        public KEYBDINPUT ki;
        [FieldOffset(8)]
        public HARDWAREINPUT hi;
    }
    #endregion
}
