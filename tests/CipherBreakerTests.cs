/*
 * Drives the main form the way a user would: each test finds controls by name, fills text boxes,
 * picks combo indexes and clicks buttons, then reads back the output, key, list or status
 * controls. The last test instead calls the program's private unhandled-exception handler through
 * reflection and checks the file it leaves in the user's application-data folder. Control names
 * and combo indexes are the only link to the form, so renaming a control or reordering the cipher
 * list breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ciphers;
using Xunit;

public class CipherBreakerTests
{
    /// <summary>
    /// Searches nested containers too; Single throws unless exactly one control has the name, so a
    /// missing or duplicated name fails at once.
    /// </summary>
    private static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    private static void Click(Form form, string name)
    {
        Find<Button>(form, name).PerformClick();
    }

    [Fact]
    public void EachCipherEncryptsAndDecryptsAndXorDerivesItsKey()
    {
        using (FormMain form = new FormMain())
        {
            // PerformClick does nothing on a button that cannot be selected, and a control on a
            // hidden form cannot be, so the form is shown first.
            form.Show();
            Assert.Equal("Cipher Breaker 3.2.0.0", form.Text);
            Find<NumericUpDown>(form, "numericBlockSize").Value = 0;
            Find<TextBox>(form, "textKey").Text = "key";
            // Indexes 0 to 4 cover the five ciphers; each round encrypts from the input box,
            // empties it, then decrypts from the output box, so a restored input proves the round
            // trip rather than a leftover value.
            for (int cipher = 0; cipher < 5; cipher++)
            {
                Find<ComboBox>(form, "comboCipher").SelectedIndex = cipher;
                // Lowercase letters only, so no case folding or dropping of spaces can make the
                // decrypted text differ from it.
                Find<TextBox>(form, "textInput").Text = "attackatdawn";
                Click(form, "buttonEncrypt");
                Assert.NotEqual("attackatdawn", Find<TextBox>(form, "textOutput").Text);
                Find<TextBox>(form, "textInput").Text = "";
                Click(form, "buttonDecrypt");
                Assert.Equal("attackatdawn", Find<TextBox>(form, "textInput").Text);
            }

            // The input still holds the 12 letters restored by the last decryption; with the key
            // box emptied, deriving from plain and cipher text must give "key" repeated to 12
            // characters.
            Find<ComboBox>(form, "comboCipher").SelectedIndex = 2;
            Click(form, "buttonEncrypt");
            Find<TextBox>(form, "textKey").Text = "";
            Click(form, "buttonDeriveKey");
            Assert.Equal("keykeykeykey", Find<TextBox>(form, "textKey").Text);
        }
    }

    [Fact]
    public void FrequencyAnalysisListsCountsBesideEnglishFrequencies()
    {
        using (FormMain form = new FormMain())
        {
            form.Show();
            Find<TextBox>(form, "textInput").Text = "Hello, world";
            Click(form, "buttonAnalyze");
            ListView list = Find<ListView>(form, "listAnalysis");
            Assert.Equal(26, list.Items.Count);
            Assert.Equal("E", list.Items[0].Text);
            Assert.Equal("1", list.Items[0].SubItems[1].Text);
            Assert.Equal("3", list.Items.Cast<ListViewItem>().Single(i => i.Text == "L").SubItems[1].Text);
            // Ten letters with L three times and O twice give (3·2 + 2·1) / (10·9) = 8/90, about
            // 0.0889 at four decimals.
            Assert.Contains((8.0 / 90).ToString("F4"), Find<Label>(form, "labelStatistics").Text);
        }
    }

    [Fact]
    public void ACipherErrorIsShownInTheStatusLine()
    {
        using (FormMain form = new FormMain())
        {
            form.Show();
            Find<ComboBox>(form, "comboCipher").SelectedIndex = 3;
            // 2000 lies outside the interval's range of 1 to 1024, so encryption fails and its
            // message lands in the status label.
            Find<NumericUpDown>(form, "numericInterval").Value = 2000;
            Find<TextBox>(form, "textInput").Text = "attack";
            Click(form, "buttonEncrypt");
            Assert.Contains("between 1 and 1024", Find<Label>(form, "labelStatus").Text);

            Find<ComboBox>(form, "comboCipher").SelectedIndex = 4;
            // Text that is not Base64 makes decryption fail; the message is prefixed "Decrypt: "
            // and the form stays open.
            Find<TextBox>(form, "textOutput").Text = "not base64!";
            Click(form, "buttonDecrypt");
            Assert.StartsWith("Decrypt: ", Find<Label>(form, "labelStatus").Text);
            Assert.True(form.Visible);
        }
    }

    [Fact]
    public void AnUnhandledExceptionWritesItsDetailsToANewFile()
    {
        // Reached by reflection so the test process never meets a real unhandled exception.
        MethodInfo handler = typeof(FormMain).Assembly.GetType("Ciphers.Program")
            .GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static);
        string folder = Application.UserAppDataPath;
        foreach (Exception crash in new Exception[] { new InvalidOperationException("crash one"), new FileNotFoundException("crash two", "missing.dll") })
        {
            string[] before = Directory.GetFiles(folder);
            try
            {
                // Throwing and catching gives the exception a stack trace, which the written
                // details must include.
                throw crash;
            }
            catch (Exception thrown)
            {
                handler.Invoke(null, new object[] { AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(thrown, true) });
            }
            string written = Directory.GetFiles(folder).Except(before).Single();
            string details = File.ReadAllText(written);
            // Deleted before the assertions, so a failed check leaves nothing to spoil the next
            // round's before-and-after comparison.
            File.Delete(written);
            Assert.EndsWith(".xml", written);
            Assert.Contains("Message: " + crash.Message, details);
            Assert.Contains("Stack: ", details);
            // Only the FileNotFoundException carries a file name; the other exception is expected
            // to show its source instead.
            Assert.Contains(crash is FileNotFoundException ? "File: missing.dll" : "Source: ", details);
        }
    }
}
