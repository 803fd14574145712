using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Kinect;
using Microsoft.Win32;
using Xunit;

namespace KTOI.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<App>
    {
    }

    /// <summary>
    /// The program started through Program.Main on its own UI thread, as its users start it, with
    /// the Kinect stand-in reading Frames and the user32 stand-in writing Log. The data folder's
    /// files are moved aside while the tests run and put back afterwards.
    /// </summary>
    public class App : IDisposable
    {
        public const string Sep = "\\];[";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "ktoi-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Frames, Log, DataDir, SeedName = "Seeded";
        private Thread ui;

        public App()
        {
            Directory.CreateDirectory(Dir);
            Frames = Path.Combine(Dir, "frames.txt");
            Log = Path.Combine(Dir, "user32.log");
            Environment.SetEnvironmentVariable("KINECT_STUB_FRAMES", Frames);
            Environment.SetEnvironmentVariable("USER32_STUB_LOG", Log);
            DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "KTOI");
            Directory.CreateDirectory(DataDir);
            foreach (string f in Directory.GetFiles(DataDir))
                File.Move(f, Path.Combine(Dir, "saved-" + Path.GetFileName(f)));
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\KTOI", false);
            // A profile as a saved file holds it: Normal mode, mouse mode 2, the areas left out.
            File.WriteAllLines(Path.Combine(DataDir, "KTOIprofiles.dat"), new[] { "KTOIPROFILEV1.1",
                "[" + SeedName + Sep + "Normal mode" + Sep + "None" + Sep + "5" + Sep + "False" + Sep + "Area 1 (Left hand)" + Sep
                + "Area 1 (Left hand)" + Sep + Sep + "Default"
                + string.Concat(Enumerable.Repeat(Sep, 53)) + "Mode 2" + Sep + "7" + Sep + "]" });
            Start();
        }

        public Main Form { get { return Program.mainfrm; } }

        private volatile bool again;
        private KinectSensor sensor;

        // One UI thread for every start, as Mono's WindowsFormsSynchronizationContext stays bound
        // to the thread that first used it.
        private void Start()
        {
            ui = new Thread(() =>
            {
                do
                {
                    again = false;
                    typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                    if (again)
                        Forget();
                } while (again);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            WaitUntilStarted(null);
        }

        private void WaitUntilStarted(Main before)
        {
            WaitFor(() => Form != before && Form != null && Form.IsHandleCreated && Ui(() => Form.Visible && Appdata.appstate == 2), 30000);
        }

        /// <summary>What a new process would not have: the loaded lists and the old window's frame handler.</summary>
        private void Forget()
        {
            again = true;
            profilemgr.profiles.Clear();
            Recactfile.recdata.Clear();
            Recactfile.recdatainfo.Clear();
            if (sensor != null)
                typeof(KinectSensor).GetField("SkeletonFrameReady", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sensor, null);
        }

        /// <summary>Closes the program and starts it again.</summary>
        public void Restart()
        {
            Main before = Form;
            sensor = Field<KinectSensor>(Form, "sensor");
            again = true;
            Ui(() => Form.Close());
            WaitUntilStarted(before);
        }

        public void Dispose()
        {
            Ui(() => Form.Close());
            ui.Join();
            foreach (string f in Directory.GetFiles(DataDir))
                File.Delete(f);
            foreach (string f in Directory.GetFiles(Dir, "saved-*"))
                File.Move(f, Path.Combine(DataDir, Path.GetFileName(f).Substring(6)));
        }

        public static void WaitFor(Func<bool> done, int ms = 10000)
        {
            for (int waited = 0; !done(); waited += 50)
            {
                if (waited > ms)
                    throw new TimeoutException("condition not met in " + ms + " ms");
                Thread.Sleep(50);
            }
        }

        public void Ui(Action act)
        {
            Form.Invoke(act);
        }

        public T Ui<T>(Func<T> get)
        {
            return (T)Form.Invoke(get);
        }

        /// <summary>Runs on the UI thread without waiting, for what opens a modal dialog.</summary>
        public void Post(Action act)
        {
            Form.BeginInvoke(act);
        }

        public static T Field<T>(object owner, string name)
        {
            Type t = owner as Type ?? owner.GetType();
            FieldInfo f;
            while ((f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)) == null)
                t = t.BaseType;
            return (T)f.GetValue(owner is Type ? null : owner);
        }

        public T C<T>(string name)
        {
            return Field<T>(Form, name);
        }

        public object Call(string method, params object[] args)
        {
            return Ui(() => typeof(Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args));
        }

        public void Tab(string page)
        {
            Ui(() => C<TabControl>("TBCmain").SelectedTab = C<TabPage>(page));
        }

        public void Click(string button)
        {
            Ui(() => C<Button>(button).PerformClick());
        }

        public string Status
        {
            get { return Ui(() => C<Label>("labels").Text); }
        }

        /// <summary>Waits for a message box, answers it with OK or Yes and gives its text.</summary>
        public string Answer()
        {
            Form box = null;
            WaitFor(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"))) != null);
            string text = Field<string>(box, "msgbox_text");
            Ui(() => Field<Button[]>(box, "buttons").First(b => b != null && (b.Text.Replace("&", "") == "OK" || b.Text.Replace("&", "") == "Yes")).PerformClick());
            WaitFor(() => Ui(() => !Application.OpenForms.Cast<Form>().Contains(box)));
            return text;
        }

        /// <summary>Waits for the file dialog to open, types the file name and presses Open or Save.</summary>
        public void ChooseFile(FileDialog dialog, string path)
        {
            WaitFor(() => Ui(() => Field<Form>(dialog, "form").Visible));
            Ui(() =>
            {
                Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Field<Button>(dialog, "openSaveButton").PerformClick();
            });
        }

        public string[] LogLines()
        {
            return File.Exists(Log) ? File.ReadAllLines(Log) : new string[0];
        }

        /// <summary>
        /// A line of the frames file: a person standing 2.1 m from the sensor, tracking id 7, with
        /// the given joints moved.
        /// </summary>
        public static string Person(params string[] moved)
        {
            var joints = new Dictionary<string, string>
            {
                { "Head", "0,0.6,2.1" }, { "ShoulderCenter", "0,0.4,2.1" }, { "HipCenter", "0,0,2.1" },
                { "ShoulderLeft", "-0.2,0.4,2.1" }, { "ShoulderRight", "0.2,0.4,2.1" },
                { "HandLeft", "-0.4,-0.1,2" }, { "HandRight", "0.4,-0.1,2" },
                { "FootLeft", "-0.1,-0.9,2.1" }, { "FootRight", "0.1,-0.9,2.1" }
            };
            foreach (string m in moved)
                joints[m.Split('=')[0]] = m.Split('=')[1];
            return "7 " + string.Join(" ", joints.Select(j => j.Key + "=" + j.Value));
        }

        /// <summary>
        /// Writes the frames, presses Start, waits until the sensor has played every frame and
        /// presses Stop.
        /// </summary>
        public void Run(IEnumerable<string> lines, int extraMs = 500)
        {
            string[] frames = lines.ToArray();
            File.WriteAllLines(Frames, frames);
            Click("Btnstartstop");
            Thread.Sleep(frames.Length * 45 + extraMs);
            Click("Btnstartstop");
        }

        public static IEnumerable<string> Repeat(string line, int count)
        {
            return Enumerable.Repeat(line, count);
        }
    }
}
