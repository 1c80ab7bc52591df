/*
 * These tests start the program through the non-public Program.Main and its assembly resolver,
 * both reached by reflection. Main blocks in the message loop until its form closes. So a WinForms
 * timer, ticking inside that loop, finds the window, checks it and closes it, which lets Main
 * return.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DongleUpdateRTK;
using Xunit;

public class StartTests
{
    [Fact]
    public void Main_OpensTheWindow_AndStatusMovesItsProgressBar()
    {
        string[] buttons = null;
        int percentage = -1;
        string status = null;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            var form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
            if (form == null)
                return;
            // Stopped first, so DoEvents below cannot run this handler again.
            timer.Stop();
            buttons = form.Controls.OfType<Button>().Select(b => b.Name).ToArray();
            // Status 0 is expected to show as UPDATE_COMPLETE. DoEvents lets any queued UI work
            // run before the controls are read.
            DongleUpdater.RaiseStatusChanged(40, 0);
            Application.DoEvents();
            percentage = ((ProgressBar)form.Controls.Find("progressBar_Update", true).Single()).Value;
            status = form.Controls.Find("label_Status", true).Single().Text;
            form.Close();
        };
        timer.Start();

        typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        timer.Dispose();

        Assert.Equal(11, buttons.Length);
        Assert.Equal(40, percentage);
        Assert.Equal("UPDATE_COMPLETE", status);
    }

    [Fact]
    public void Resolver_SuppliesDotNetZipFromTheEmbeddedResource()
    {
        var resolve = typeof(Program).GetMethod("OnResolveAssembly", BindingFlags.NonPublic | BindingFlags.Static);

        // The resolver matches on the simple name in the request, so the version text does not
        // matter, and it returns null for an assembly it does not bundle.
        var zip = (Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs("DotNetZip, Version=1.16.0.0, Culture=neutral") });
        var other = resolve.Invoke(null, new object[] { null, new ResolveEventArgs("NotBundled, Version=1.0.0.0") });

        Assert.Equal("DotNetZip", zip.GetName().Name);
        Assert.NotNull(zip.GetType("Ionic.Zip.ZipFile"));
        Assert.Null(other);
    }
}
