using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HexTools;

/// <summary>
/// Drives the real forms as a user does: controls found by name, their events raised, and each modal
/// window (dialog, file dialog, message box) that a step opens answered and closed.
/// </summary>
static class Ui
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>A new folder, made the current one: hextool.ini and the program's temporary files go there.</summary>
    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "hextools-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Changes the current directory of the whole process; later relative paths resolve against
        // it.
        Environment.CurrentDirectory = dir;
        return dir;
    }

    public static App StartApp()
    {
        App app = new App();
        app.Show();
        // Lets the form finish loading before the test reads its controls.
        Application.DoEvents();
        return app;
    }

    public static T Find<T>(Control root, string name) where T : Control
    {
        // Searches all descendants and throws unless exactly one control has the name.
        return (T)root.Controls.Find(name, true).Single();
    }

    /// <summary>A designer field that is no control, such as a menu item.</summary>
    public static T Field<T>(object owner, string name)
    {
        // Looks only at private instance fields. A renamed field gives null, and the cast or
        // GetValue call throws.
        return (T)owner.GetType().GetField(name, Private).GetValue(owner);
    }

    public static void DoubleClick(Control control)
    {
        // OnDoubleClick is protected, so it is raised through reflection.
        typeof(Control).GetMethod("OnDoubleClick", Private).Invoke(control, new object[] { EventArgs.Empty });
    }

    public static string[] Log(App app)
    {
        return Find<ListBox>(app, "listBoxLog").Items.Cast<string>().ToArray();
    }

    /// <summary>
    /// Runs the step; the modal windows that it opens are handed in turn to the answers, then closed
    /// if still open (a window past the answers is just closed). Windows already open are left alone.
    /// </summary>
    /// <returns>the captions of the modal windows, in the order they opened</returns>
    public static List<string> Modal(Action step, params Action<Form>[] answers)
    {
        List<string> captions = new List<string>();
        // Forms already open before the step are never answered or closed.
        List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
        using (Timer timer = new Timer())
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal
            // loop the step blocks in.
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                timer.Stop(); // a window that an answer opens is for the answer's own Modal
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !seen.Contains(f)).ToList())
                {
                    seen.Add(form);
                    captions.Add(form.Text);
                    try
                    {
                        // Windows past the answers are only closed.
                        if (captions.Count <= answers.Length)
                        {
                            answers[captions.Count - 1](form);
                        }
                    }
                    finally
                    {
                        // An answer that pressed a closing button has already closed the window.
                        if (!form.IsDisposed && form.Visible)
                        {
                            form.Close();
                        }
                    }
                }
                // Restarted so that later windows the step opens are handled too.
                timer.Start();
            };
            timer.Start();
            // Returns only when the step does, which is after its modal windows have closed.
            step();
        }
        return captions;
    }

    /// <summary>An answer for an open or save file dialog: types the path and presses its Open or Save button.</summary>
    public static Action<Form> ChooseFile(string path)
    {
        return dialog =>
        {
            List<Control> controls = All(dialog).ToList();
            // The file name box is taken to be the only drop-down combo box, and the button is
            // found by its text.
            controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            controls.OfType<Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        };
    }

    public static IEnumerable<Control> All(Control root)
    {
        foreach (Control control in root.Controls)
        {
            yield return control;
            foreach (Control child in All(control))
            {
                yield return child;
            }
        }
    }
}
