/*
 * Builds a Windows Forms window whose constructor lays out a parameter bar, two stacked text
 * boxes, a frequency list and two status lines, and wires each button to an action through
 * AddButton. Encrypt reads the upper box and writes the lower one, and Decrypt does the reverse.
 * Both go through Run, which picks the cipher by the combo box's selected index and reads the
 * parameter controls at click time. Derive key sends both boxes to the XOR cipher and fills the
 * Key box, Frequency analysis reads only the upper box, and each action's result or exception
 * message ends up in the status line.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using CiphersLibrary;
using CiphersLibrary.Ciphers;

namespace Ciphers
{
    /// <summary>
    /// The main window of Cipher Breaker: plaintext in the input box, ciphertext in the output box,
    /// the chosen cipher's parameters above them and the frequency analysis beside them.
    /// </summary>
    public class FormMain : Form
    {
        private readonly TextBox textInput = new TextBox { Name = "textInput", Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly TextBox textOutput = new TextBox { Name = "textOutput", Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly ComboBox comboCipher = new ComboBox { Name = "comboCipher", DropDownStyle = ComboBoxStyle.DropDownList, Width = 190 };
        private readonly TextBox textKey = new TextBox { Name = "textKey" };
        private readonly TextBox textIv = new TextBox { Name = "textIv" };
        private readonly TextBox textSalt = new TextBox { Name = "textSalt" };
        private readonly NumericUpDown numericMultiplier = new NumericUpDown { Name = "numericMultiplier", Value = 3, Width = 50 };
        private readonly NumericUpDown numericShift = new NumericUpDown { Name = "numericShift", Value = 1, Width = 50 };
        private readonly NumericUpDown numericInterval = new NumericUpDown { Name = "numericInterval", Maximum = 100000, Value = 3, Width = 70 };
        private readonly NumericUpDown numericBlockSize = new NumericUpDown { Name = "numericBlockSize", Value = 5, Width = 50 };
        private readonly CheckBox checkPad = new CheckBox { Name = "checkPad", Text = "Pad", AutoSize = true };
        private readonly ListView listAnalysis = new ListView { Name = "listAnalysis", View = View.Details, Dock = DockStyle.Right, Width = 280 };
        private readonly Label labelStatistics = new Label { Name = "labelStatistics", Dock = DockStyle.Bottom, Height = 20 };
        private readonly Label labelStatus = new Label { Name = "labelStatus", Dock = DockStyle.Bottom, Height = 20, BorderStyle = BorderStyle.Fixed3D };

        public FormMain()
        {
            Assembly program = Assembly.GetExecutingAssembly();
            // The caption is the assembly title followed by its four-part assembly version;
            // without an AssemblyTitleAttribute the cast yields null, reading Title throws, and
            // the constructor fails.
            Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(program, typeof(AssemblyTitleAttribute))).Title
                + " " + program.GetName().Version;
            Width = 1000;
            Height = 600;

            // The order of these names must match the case labels in Run: index 0 is Affine, 1
            // Simple Reflection, 2 Simple XOR, 3 the letter sequence, and 4 reaches the default
            // branch for AES, so inserting a name shifts every later cipher.
            comboCipher.Items.AddRange(new object[] { "Affine", "Simple Reflection", "Simple XOR", "Equidistant Letter Sequence", "AES" });
            comboCipher.SelectedIndex = 0;
            listAnalysis.Columns.Add("Letter", 60);
            listAnalysis.Columns.Add("Count", 60);
            listAnalysis.Columns.Add("English", 80);

            FlowLayoutPanel parameters = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            AddLabelled(parameters, "Cipher", comboCipher);
            AddLabelled(parameters, "Key", textKey);
            AddLabelled(parameters, "IV", textIv);
            AddLabelled(parameters, "Salt", textSalt);
            AddLabelled(parameters, "Multiplier", numericMultiplier);
            AddLabelled(parameters, "Shift", numericShift);
            AddLabelled(parameters, "Interval", numericInterval);
            AddLabelled(parameters, "Block size", numericBlockSize);
            parameters.Controls.Add(checkPad);
            // Encrypt fills the lower box from the upper and Decrypt fills the upper from the
            // lower, so the two can be alternated without copying text between boxes.
            AddButton(parameters, "buttonEncrypt", "Encrypt", delegate { textOutput.Text = Run(CipherDataDirection.Encrypt, textInput.Text); });
            AddButton(parameters, "buttonDecrypt", "Decrypt", delegate { textInput.Text = Run(CipherDataDirection.Decrypt, textOutput.Text); });
            AddButton(parameters, "buttonDeriveKey", "Derive key", delegate
            {
                // Both boxes go to DeriveKey as plaintext and ciphertext, with block size 0, no
                // padding and a null key; the Key of the returned data replaces the Key box, which
                // Run reads for the XOR and AES cases.
                textKey.Text = new SimpleXorCipher().DeriveKey(
                    new SimpleXorCipherData(CipherDataDirection.Encrypt, textInput.Text, textOutput.Text, 0, false, null)).Key;
            });
            AddButton(parameters, "buttonAnalyze", "Frequency analysis", delegate { Analyze(); });

            TableLayoutPanel texts = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 2, ColumnCount = 1 };
            texts.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            texts.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            texts.Controls.Add(textInput, 0, 0);
            texts.Controls.Add(textOutput, 0, 1);

            // Docked controls are laid out from the last added to the first, so the fill comes first.
            Controls.Add(texts);
            // By that rule the two labels, added last, take the bottom edge with the status line
            // lowest, the parameter bar takes the top, the analysis list takes the right side
            // below it, and the texts fill the rest.
            Controls.Add(listAnalysis);
            Controls.Add(parameters);
            Controls.Add(labelStatistics);
            Controls.Add(labelStatus);
        } // FormMain

        private static void AddLabelled(Control parent, string caption, Control control)
        {
            parent.Controls.Add(new Label { Text = caption, AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            parent.Controls.Add(control);
        }

        /// <summary>
        /// Each button reports the outcome of its action in the status line, an exception's message
        /// included, so a bad key or text leaves the window open.
        /// </summary>
        private void AddButton(Control parent, string name, string caption, Action action)
        {
            Button button = new Button { Name = name, Text = caption, AutoSize = true };
            // Every exception from the action is caught here, and since each button assigns a box
            // only after Run returns, a failed cipher call changes the status line and leaves both
            // boxes as they were.
            button.Click += delegate
            {
                try
                {
                    action();
                    labelStatus.Text = caption + ": done";
                }
                catch (Exception ex)
                {
                    labelStatus.Text = caption + ": " + ex.Message;
                }
            };
            parent.Controls.Add(button);
        }

        /// <summary>
        /// Runs the chosen cipher on the text in the given direction and returns its result.
        /// </summary>
        private string Run(CipherDataDirection direction, string text)
        {
            bool encrypt = direction == CipherDataDirection.Encrypt;
            int blocks = (int)numericBlockSize.Value;
            bool pad = checkPad.Checked;
            switch (comboCipher.SelectedIndex)
            {
                case 0:
                    AffineCipher affine = new AffineCipher();
                    AffineCipherData acd = new AffineCipherData(direction, text, blocks, pad, (int)numericMultiplier.Value, (int)numericShift.Value);
                    // The same data object serves both directions: Encrypt's result is read from
                    // Ciphertext, Decrypt's from Plaintext.
                    return encrypt ? affine.Encrypt(acd).Ciphertext : affine.Decrypt(acd).Plaintext;
                case 1:
                    return encrypt ? SimpleReflectionCipher.Encrypt(text, blocks, pad) : SimpleReflectionCipher.Decrypt(text, blocks, pad);
                case 2:
                    SimpleXorCipher xor = new SimpleXorCipher();
                    SimpleXorCipherData xcd = new SimpleXorCipherData(direction, text, blocks, pad, textKey.Text);
                    return encrypt ? xor.Encrypt(xcd).Ciphertext : xor.Decrypt(xcd).Plaintext;
                case 3:
                    EquidistantLetterSequenceData els = new EquidistantLetterSequenceData(direction, text, blocks, pad, (int)numericInterval.Value);
                    // The data object only carries the values back out: encrypting uses its
                    // Plaintext with interval, block size and pad, while decrypting passes only
                    // Ciphertext and interval, so block size and Pad have no effect on decryption.
                    return encrypt ? EquidistantLetterSequence.Encrypt(els.Plaintext, els.Interval, els.BlockSize, els.Pad)
                        : EquidistantLetterSequence.Decrypt(els.Ciphertext, els.Interval);
                default:
                    // Index 4, and any index without its own case, lands here; block size and
                    // padding are not used, and this cipher returns the string directly.
                    AesCipher aes = new AesCipher();
                    AesCipherData aesData = new AesCipherData(direction, text, textKey.Text, textIv.Text, textSalt.Text);
                    return encrypt ? aes.Encrypt(aesData) : aes.Decrypt(aesData);
            }
        } // Run

        /// <summary>
        /// Lists each letter's count in the input text beside its English frequency, most common
        /// English letter first, and shows the text's index of coincidence and period.
        /// </summary>
        private void Analyze()
        {
            FrequencyAnalysis analysis = new FrequencyAnalysis();
            // The text is upper-cased before counting so both cases share one key, matching the
            // upper-case chars used to index counts below.
            Hashtable counts = analysis.Analyze(textInput.Text.ToUpper(), CipherDataCharacterSet.Alphabet);
            analysis.UpdateStatistics(textInput.Text);

            listAnalysis.Items.Clear();
            SortedList english = EnglishFrequencies.SingleLetterFrequencies;
            // SortedList keeps its keys, the English frequencies, in ascending order, so walking
            // from the last index lists the most frequent letter first; with keys 0.02 and 0.12
            // the 0.12 row comes first.
            for (int i = english.Count - 1; i >= 0; i--)
            {
                char letter = char.ToUpper((char)english.GetByIndex(i));
                listAnalysis.Items.Add(new ListViewItem(new string[] {
                    letter.ToString(), counts[letter].ToString(), ((double)english.GetKey(i)).ToString("P2") }));
            }
            labelStatistics.Text = string.Format("Index of coincidence: {0:F4}   Period: {1:F2}",
                analysis.IndexOfCoincidence, analysis.PeriodOfCiphertext);
        } // Analyze
    } // FormMain
} // Ciphers
