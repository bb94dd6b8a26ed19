using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorreLio.Tests
{
    /// <summary>
    /// Runs the program's main window as Program.Main does (profiles merged first, then the form)
    /// on a UI thread of its own. Modal dialogs that open meanwhile are handed to Dialog, or closed
    /// with their text kept in Messages.
    /// </summary>
    public sealed class App : IDisposable
    {
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public static readonly string Home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static readonly string DataFolder = Path.Combine(Home, "Seldezo", Assembly.GetEntryAssembly()!.GetName().Name);

        public Main Form = null!;
        public readonly List<string> Messages = new();
        /// <summary>Handles a dialog; returns false to leave it to the default closing.</summary>
        public Func<Form, bool>? Dialog;
        private readonly Thread _ui;

        public App(bool freshData = false)
        {
            for (int i = 0; freshData && Directory.Exists(DataFolder); i++)
            {
                try { Directory.Delete(DataFolder, true); }
                catch (IOException) when (i < 5) { }
            }
            var shown = new ManualResetEventSlim();
            _ui = new Thread(() =>
            {
                var closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) => HandleDialogs();
                closer.Start();
                typeof(Program).GetMethod("CreateRadioProfiles", Any)!.Invoke(null, null);
                ApplicationConfiguration.Initialize();
                Form = new Main();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(60)), "the main window did not open");
            Thread.Sleep(300);
        }

        private void HandleDialogs()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (f == Form || !f.Visible || Dialog?.Invoke(f) == true)
                    continue;
                Messages.Add(f.Text + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text))
                    + f.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => " " + x.GetValue(f)).FirstOrDefault());
                f.Close();
            }
        }

        public void Ui(Action action) => Form.Invoke(action);
        public T Ui<T>(Func<T> func) => (T)Form.Invoke(func);
        public T Get<T>(string name) => (T)typeof(Main).GetField(name, Any)!.GetValue(Form)!;
        public object? Call(string method, params object[] args) => Ui(() => typeof(Main).GetMethod(method, Any)!.Invoke(Form, args));
        /// <summary>Shows the button's tab, as a user must, and clicks it.</summary>
        public void Click(string button) => Ui(() =>
        {
            Button b = Get<Button>(button);
            for (Control? c = b; c != null; c = c.Parent)
                if (c is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
            b.PerformClick();
        });

        /// <summary>Waits up to ten seconds for a condition checked on the UI thread.</summary>
        public bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                if (Ui(condition)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>Closes the window as the user does; the configuration is saved on the way.</summary>
        public void Dispose()
        {
            if (_ui.IsAlive)
                Ui(() => Form.Close());
            Assert.True(_ui.Join(TimeSpan.FromSeconds(30)), "the window did not close");
        }
    }
}
