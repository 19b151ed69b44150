using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BGAHelperLib;
using BGAHelperLib.Notifications;
using Microsoft.Win32;

// Calls each job of BGAHelperLib once on sample inputs of its own and prints what it gives.
class Program
{
    const string ExtensionId = "sampleextensionid";

    static void Main()
    {
        string work = Path.Combine(Path.GetTempPath(), "bgahelperlib-example");
        Directory.CreateDirectory(work);

        // Newtonsoft.Json is not beside this program: the constructor hooks the copy inside BGAHelperLib.dll.
        var extensionMgr = new ExtensionMgr();
        Console.WriteLine("Newtonsoft.Json beside the program: " + File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Newtonsoft.Json.dll")));
        Console.WriteLine("offer the add-on: " + extensionMgr.IsExtensionDetailsAvailable(ExtensionId, ExtensionId, "en-us, fr-fr", "https://www.example.com/welcome"));

        // Mono can't hand a welcome page to the shell, and a failed launch skips the registry
        // step: an empty welcome page leaves the launch out.
        extensionMgr.InstallExtension("", "", ExtensionId, "");
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Edge\Extensions\" + ExtensionId))
        {
            Console.WriteLine("add-on update_url: " + key?.GetValue("update_url"));
        }

        var bingService = new BingService();
        bingService.AddBingService("PC01", "machine-1", "", "");
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\BingSvc"))
        {
            Console.WriteLine("service installed on " + key?.GetValue("InstallDate") + " for " + key?.GetValue("MachineID"));
        }
        string cleanUp;
        Console.WriteLine("service check: " + bingService.CheckBingSvcVersion("PC01", "machine-1", out cleanUp) + ", clean-up: '" + cleanUp + "'");

        string queueFile = Path.Combine(work, "pings.txt");
        File.Delete(queueFile);
        File.Delete(queueFile + ".sent");
        Console.WriteLine("queue initialized: " + DispatchQueue.Initialize(queueFile));
        DispatchQueue.Push("ping=1");
        DispatchQueue.Push("ping=2");
        DispatchQueue.Save();
        Console.WriteLine("saved pings: " + File.ReadAllText(queueFile).Replace("\n", " "));
        DispatchQueue.Dispatch("example");
        Console.WriteLine("sent pings: " + File.ReadAllText(queueFile + ".sent").Replace("\n", " "));
        Console.WriteLine("zero exhaust: " + DispatchQueue.IsZeroExhaust() + ", cleared: " + DispatchQueue.Clear());
        // Clear also lets go of the queue: Initialize takes it up again, for Dispose to free.
        DispatchQueue.Initialize(queueFile);
        Console.WriteLine("disposed: " + DispatchQueue.Dispose());

        string logo = Path.Combine(work, "logo.png");
        using (var bitmap = new Bitmap(24, 24))
        {
            bitmap.Save(logo);
        }
        // Nobody sits at this screen: press the prompt's default button once it is open.
        Application.Idle += PressDefaultButton;
        var font = new Font("Arial", 12);
        DialogResult choice = new ShowNotification().ShowNotificationModalPrompt(360, logo, logo,
            "Sample header", font, 40, "Sample content", font, 40, "More content", font, 40, "", font, 40,
            "Accept", "Remind me later", font, false, NotificationDetails.DefaultButton.AcceptButton);
        Console.WriteLine("prompt answer: " + choice);

        string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='ping' type='xs:int'/></xs:schema>";
        var validator = new XMLValidator("<ping>abc</ping>", new MemoryStream(Encoding.UTF8.GetBytes(xsd)));
        Console.WriteLine("XML valid: " + validator.Validate() + ", errors: " + string.Join("; ", validator.GetErrors().ToArray()));

        Console.WriteLine("host: " + Helper.GetHostFromUrl("www.Example.com/page?q=1") + ", UTC " + Helper.GetCurrentDate() + " " + Helper.GetCurrentTime());

        string extracted = EmbededResource.ExtractEmbeddedResource("DispatchQueueDLL", "DispatchQueue.dll", work);
        Console.WriteLine("extracted " + new FileInfo(extracted).Length + " bytes to " + extracted);
        Console.WriteLine("loaded from resource: " + EmbededResource.LoadUnmanagedLibraryFromResource("DispatchQueueDLL", "DispatchQueue.dll", work)
            + ", resource bytes: " + EmbededResource.ReadFromEmbededResource("DispatchQueueDLL").Length);
    }

    static void PressDefaultButton(object sender, EventArgs e)
    {
        foreach (Form form in Application.OpenForms)
        {
            if (form.Visible && form.AcceptButton != null)
            {
                Application.Idle -= PressDefaultButton;
                form.AcceptButton.PerformClick();
                return;
            }
        }
    }
}
