/*
 * Starts the Windows Forms app. Main hooks AssemblyResolve, sets up rendering and runs Form1 on an
 * STA thread, showing a box for any exception that escapes. OnResolveAssembly supplies assemblies
 * the runtime cannot find by loading matching DLLs embedded as manifest resources in the
 * executable.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Linq;
using DongleUpdateRTK;

static class Program
{
    private const MessageBoxOptions TopMost = (MessageBoxOptions)0x40000;

    /// <summary>
    ///  The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        try
        {
            // Hooked before any form is created, so lookups raised while the form loads can use
            // the embedded copies.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
        catch (Exception ex)
        {
            MessageBox.Show("An unexpected error occurred that caused the program to exit early, error message is: \n\r\n" + ex.Message, "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
    {
        try
        {
            var exeAssembly = Assembly.GetExecutingAssembly();


            AssemblyName assemblyName = new AssemblyName(args.Name);

            var resourceName = exeAssembly.GetManifestResourceNames().Where(s => s.EndsWith(assemblyName.Name + ".dll")).FirstOrDefault();
            if (resourceName == null)
            {
                // Returning null lets the runtime go on to its usual load failure.
                return null;
            }

            using (Stream stream = exeAssembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null) return null;
                var assemblyRawBytes = new byte[stream.Length];
                try
                {
                    // The whole resource is read by one Read call into an array sized by
                    // stream.Length. IO and image-format errors return null; any other exception
                    // shows a box and returns null.
                    stream.Read(assemblyRawBytes, 0, assemblyRawBytes.Length);
                    return Assembly.Load(assemblyRawBytes);
                }
                catch (IOException)
                {
                    return null;
                }
                catch (BadImageFormatException)
                {
                    return null;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("An unexpected error occurred that caused the program to exit early, error message is: \n" + ex.Message, "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, TopMost);
            return null;
        }
    }
}
