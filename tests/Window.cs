using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DongleUpdateRTK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The main window as a user drives it: type a path, click a button, read what the message boxes
/// said (each box is closed by a timer) and what the window shows.
/// </summary>
internal sealed class Window : IDisposable
{
    public readonly Form1 Form = new Form1();

    public Window()
    {
        Form.Show();
        Application.DoEvents();
    }

    public T Get<T>(string name) where T : Control
    {
        return (T)Form.Controls.Find(name, true).Single();
    }

    public string Result => Get<Label>("label_Result").Text;

    public List<string> Click(string button, string path = null, Action<string> onBox = null)
    {
        if (path != null)
            Get<TextBox>("textBox_FilePathSet").Text = path;
        return CloseBoxes(() => Get<Button>(button).PerformClick(), onBox);
    }

    /// <summary>
    /// Runs action, closing every message box it opens after handing its text to onBox; returns
    /// their texts in order.
    /// </summary>
    public static List<string> CloseBoxes(Action action, Action<string> onBox = null)
    {
        var said = new List<string>();
        var timer = new Timer { Interval = 20 };
        timer.Tick += (sender, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                said.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                onBox?.Invoke(said[said.Count - 1]);
                box.Close();
            }
        };
        timer.Start();
        try
        {
            action();
            Application.DoEvents();
        }
        finally
        {
            timer.Dispose();
        }
        return said;
    }

    public void Dispose()
    {
        Form.Close();
        Form.Dispose();
    }
}
