/*
 * Exercises the magnetic card box, the numeric text box, the licence file check and the plug-in
 * override file through the real classes, with small subclasses that reach protected members such
 * as OnKeyPress and WndProc. The card and numeric tests build their boxes in memory and read Text,
 * Value and the events they raise. The licence and override tests write to real folders under
 * CommonApplicationData. LicenceFolder and OverrideFiles record or move aside what was there and
 * put it back in Dispose, so each of those tests keeps its file work inside their using blocks.
 * The assembly turns off parallel test runs, which keeps these shared folders from being used by
 * two tests at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Utilities.Cryptography;
using SelvoNor.ViewCore;
using Xunit;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The jobs of the first commit that the build brought in: the card reader and numeric text
    /// boxes, the licence file check and the plug-in override file.
    /// </summary>
    public class BuildJobsTests
    {
        /// <summary>
        /// A full swipe with ';' as start, '=' as separator and '?' as end, the same three
        /// characters CardBox gives every box. The three TrackSeperation cases keep the whole
        /// inside, the part before '=' or the part after it.
        /// </summary>
        const string Swipe = ";4111111111111111=2512101?";

        /// <summary>
        /// Lets a test send one character through the box's protected OnKeyPress without a window
        /// message, and read whether the box swallowed it.
        /// </summary>
        class KeyMSRTextBox : MSRTextBox
        {
            public bool Press(char c)
            {
                // Handled starts false. Only the box's own key handling can set it, so the
                // returned value tells which keys the box takes for itself.
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                return e.Handled;
            }
        }

        /// <summary>
        /// Every card test uses these same start, separator and end characters, so Swipe and the
        /// partial texts below are read the same way in each test.
        /// </summary>
        static KeyMSRTextBox CardBox(TrackSeperation seperation)
        {
            return new KeyMSRTextBox { StartCharacter = ";", Seperator = "=", EndCharacter = "?", TrackSeperation = seperation };
        }

        [Theory]
        [InlineData(TrackSeperation.None, "4111111111111111=2512101")]
        [InlineData(TrackSeperation.Before, "4111111111111111")]
        [InlineData(TrackSeperation.After, "2512101")]
        public void BuildJobsMSRTextBoxSplitsSwipeIntoChosenTrack(TrackSeperation seperation, string expected)
        {
            using (MSRTextBox box = CardBox(seperation))
            {
                // Setting Text with a whole swipe is expected to split it at once: Text keeps only
                // the chosen track, LastTrack keeps the raw swipe including ';' and '?', and
                // ManualEntryOfTrack stays false.
                box.Text = Swipe;

                Assert.Equal(expected, box.Text);
                Assert.Equal(Swipe, box.LastTrack);
                Assert.False(box.ManualEntryOfTrack);
            }
        }

        [Fact]
        public void BuildJobsMSRTextBoxKeepsTypedTextUntilEndCharacter()
        {
            using (KeyMSRTextBox box = CardBox(TrackSeperation.Before))
            {
                // A text with no start character counts as typed by hand. It is kept as it is and
                // sets ManualEntryOfTrack.
                box.Text = "4111";
                Assert.Equal("4111", box.Text);
                Assert.True(box.ManualEntryOfTrack);

                // Typed keys reach the text without the Text setter; a text set while no start
                // character is known stands in for them.
                box.StartCharacter = null;
                // With StartCharacter null the setter can't see a swipe, so the partial track
                // ";4111=2512" lands in Text unchanged, still waiting for its end character.
                box.Text = ";4111=2512";
                box.StartCharacter = ";";
                // NumericOnly is turned on only after the partial text is in, so the presses below
                // show which keys are refused while a track is being read.
                box.NumericOnly = true;
                // A letter is swallowed under NumericOnly, and so is the start character. The
                // separator and digits pass through (Handled false).
                Assert.True(box.Press('a'));
                Assert.True(box.Press(';'));
                Assert.False(box.Press('='));
                Assert.False(box.Press('5'));
                // OnKeyPress alone types nothing, so Text still holds ";4111=2512" when '?'
                // arrives. The end character completes the track and, with TrackSeperation.Before,
                // leaves "4111", the part before '='. It also clears ManualEntryOfTrack.
                Assert.True(box.Press('?'));
                Assert.Equal("4111", box.Text);
                Assert.False(box.ManualEntryOfTrack);
                // Enter after a completed track is also marked handled.
                Assert.True(box.Press('\r'));
            }
        }

        [Fact]
        public void BuildJobsMSRTextBoxTellsKeyPressSubscribersAndTakesNull()
        {
            using (KeyMSRTextBox box = CardBox(TrackSeperation.Before))
            {
                string keys = "";
                // Subscribers must still see each key, including the Enter the box handles itself,
                // in the order pressed: "5" then "\r".
                box.KeyPress += (s, e) => keys += e.KeyChar;
                box.Press('5');
                box.Press('\r');
                Assert.Equal("5\r", keys);

                // A text is set first so that the null replaces something. The expected result is
                // an empty string, not an exception.
                box.Text = "4111";
                box.Text = null;
                Assert.Equal(string.Empty, box.Text);
            }
        }

        static NumericTextBox LimitedBox()
        {
            // Invariant culture makes '.' the decimal separator. With two decimals allowed,
            // "12.345" has one digit too many.
            NumericTextBox box = new NumericTextBox { CultureInfo = CultureInfo.InvariantCulture, AllowDecimal = true, DecimalLetters = 2 };
            box.MaxValue = 100;
            box.MinValue = 10;
            // The minimum of 10 only counts once HasMinValue is set. The starting text "50" is
            // what every refused text in the tests below leaves behind.
            box.HasMinValue = true;
            box.Text = "50";
            return box;
        }

        /// <summary>
        /// "99.5" is inside 10..100 and has one decimal, so it is kept. "150" is over the maximum,
        /// "5" and "-20" are under the minimum, "12.345" has three decimals and "abc" is no number,
        /// so each leaves "50".
        /// </summary>
        [Theory]
        [InlineData("99.5", "99.5")]
        [InlineData("150", "50")]
        [InlineData("5", "50")]
        [InlineData("-20", "50")]
        [InlineData("12.345", "50")]
        [InlineData("abc", "50")]
        public void BuildJobsNumericTextBoxTakesOnlyTextInsideItsLimits(string text, string expected)
        {
            using (NumericTextBox box = LimitedBox())
            {
                box.Text = text;

                Assert.Equal(expected, box.Text);
            }
        }

        [Fact]
        public void BuildJobsNumericTextBoxClearsValueThatNewLimitsRefuse()
        {
            using (NumericTextBox box = LimitedBox())
            {
                int changes = 0;
                box.ValueChanged += (s, e) => changes++;

                // A Value outside the limits is dropped without a ValueChanged, and 50 stays.
                box.Value = 150;
                Assert.Equal(50, box.Value);
                Assert.Equal(0, changes);

                // 75.26 fits the limits and the two decimals: exactly one ValueChanged, and the
                // text shows both decimals.
                box.Value = 75.26;
                Assert.Equal("75.26", box.Text);
                Assert.Equal(1, changes);

                // Lowering DecimalLetters rounds the shown text again: 75.26 at one place is
                // "75.3".
                box.DecimalLetters = 1;
                Assert.Equal("75.3", box.Text);

                // A new maximum of 60 refuses the held 75.3. The test expects the box to empty its
                // text and read 0, not to clamp to 60.
                box.MaxValue = 60;
                Assert.Equal(string.Empty, box.Text);
                Assert.Equal(0, box.Value);
            }
        }

        /// <summary>
        /// Puts the text on the clipboard and hands the message straight to WndProc, so the box's
        /// own paste handling runs as if the user pasted. Reading Handle creates the window if it
        /// doesn't exist yet.
        /// </summary>
        class PasteNumericTextBox : NumericTextBox
        {
            public void Paste(string text)
            {
                Clipboard.SetText(text);
                Message m = Message.Create(Handle, 770, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        [Fact]
        public void BuildJobsNumericTextBoxPastesIntoItsTextAndWritesInItsCulture()
        {
            using (PasteNumericTextBox box = new PasteNumericTextBox { CultureInfo = CultureInfo.InvariantCulture, AllowDecimal = true })
            {
                box.Text = "1256";
                // "1256" with characters 1 and 2 ("25") selected. Pasting "34" replaces the
                // selection: "1" + "34" + "6" gives "1346".
                box.Select(1, 2);
                box.Paste("34");
                Assert.Equal("1346", box.Text);

                // Under de-DE the decimal separator is a comma. 1234.5 is expected back as
                // "1234,50": two decimals and no thousands separator, with Value unchanged.
                box.CultureInfo = new CultureInfo("de-DE");
                box.Value = 1234.5;
                Assert.Equal(1234.5, box.Value);
                Assert.Equal("1234,50", box.Text);

                // The decimal 9876.5m set through SetValueWithLimit must read back through Value
                // as the double 9876.5.
                box.SetValueWithLimit(9876.5m, new SelvoNor.Utilities.DataTypes.DecimalLimit(2, 2));
                Assert.Equal(9876.5, box.Value);
            }
        }

        /// <summary>
        /// Moves the licence folder of this machine aside for the test and puts it back after.
        /// </summary>
        sealed class LicenceFolder : IDisposable
        {
            /// <summary>
            /// The licence tests only mean something if this path is the folder LicenseFile reads
            /// and writes.
            /// </summary>
            public readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evdaria POS 1.0");
            readonly string aside;

            public LicenceFolder()
            {
                // An existing folder is renamed with a random suffix so the test starts with none.
                // When there was none, aside stays null and nothing is moved back.
                if (Directory.Exists(Root))
                {
                    aside = Root + ".test-" + Guid.NewGuid().ToString("N");
                    Directory.Move(Root, aside);
                }
            }

            public string Common004 { get { return Path.Combine(Root, "Common004"); } }

            public string LicenceFile { get { return Path.Combine(Common004, "Settings.lic"); } }

            /// <summary>
            /// What the test left is deleted first, because Directory.Move fails when Root still
            /// exists.
            /// </summary>
            public void Dispose()
            {
                if (Directory.Exists(Root))
                {
                    Directory.Delete(Root, true);
                }
                if (aside != null)
                {
                    Directory.Move(aside, Root);
                }
            }
        }

        [Fact]
        public void BuildJobsLicenseFileLoadRefusesWhenNoLicenceFile()
        {
            using (LicenceFolder folder = new LicenceFolder())
            {
                // With no folder at all, Load returns false.
                Assert.False(new LicenseFile().Load());

                // A version 3 folder without a licence is moved to the version 4 place, still without one.
                Directory.CreateDirectory(Path.Combine(folder.Root, "Customer001"));
                // Load itself is expected to make Common004 from the Customer001 folder, and to
                // create no licence file there.
                Assert.False(new LicenseFile().Load());
                Assert.True(Directory.Exists(folder.Common004));
                Assert.False(File.Exists(folder.LicenceFile));
            }
        }

        [Fact]
        public void BuildJobsLicenseFileLoadRefusesAfterDeactivate()
        {
            using (LicenceFolder folder = new LicenceFolder())
            {
                Directory.CreateDirectory(folder.Common004);
                // Three bytes are enough: the test only checks that Deactivate removes the file
                // and that Load refuses afterwards.
                File.WriteAllBytes(folder.LicenceFile, new byte[] { 1, 2, 3 });

                LicenseFile.Deactivate();

                Assert.False(File.Exists(folder.LicenceFile));
                // Deactivate is expected to leave a Settings.4 folder under Common004 in place of
                // the licence file.
                Assert.True(Directory.Exists(Path.Combine(folder.Common004, "Settings.4")));
                Assert.False(new LicenseFile().Load());
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BuildJobsLicenseFileLoadRefusesChangedFile(bool changeEncryptedBytes)
        {
            using (LicenceFolder folder = new LicenceFolder())
            {
                // A serial that fits this machine and a licence, but a signature that doesn't fit
                // the content: never a file that Load accepts.
                Guid licence = Guid.NewGuid();
                // Forty '0' characters, a serial from CreateSerialNumber and the licence Guid in
                // its default text form. The string is encrypted as UTF-16 bytes with the machine
                // name as key, which is how Load is expected to read the file.
                string content = new string('0', 40) + LicenseFile.CreateSerialNumber("ABCDEFGH", 1) + licence;
                byte[] data = Cipher.Encrypt(Encoding.Unicode.GetBytes(content), Environment.MachineName);
                if (changeEncryptedBytes)
                {
                    // In the true case the middle byte is XORed with 0x55; for a 100-byte array
                    // that is byte 50. The file then no longer decrypts to the same content, and
                    // both cases must be refused.
                    data[data.Length / 2] ^= 0x55;
                }
                Directory.CreateDirectory(folder.Common004);
                File.WriteAllBytes(folder.LicenceFile, data);

                LicenseFile file = new LicenseFile();
                Assert.False(file.Load());
                // After the refused Load, HasLicense must not grant the Guid that the file holds.
                Assert.False(file.HasLicense(licence));
            }
        }

        /// <summary>
        /// Keeps the override files under CommonApplicationData as they were: files that existed are
        /// written back, folders and files the test made are removed.
        /// </summary>
        sealed class OverrideFiles : IDisposable
        {
            readonly string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            readonly HashSet<string> folders;
            readonly Dictionary<string, byte[]> files;

            public OverrideFiles()
            {
                // The folders and files seen here are the baseline. Dispose removes only what is
                // new and writes back what was there.
                folders = new HashSet<string>(Directory.GetDirectories(common));
                files = Candidates().Where(File.Exists).ToDictionary(f => f, File.ReadAllBytes);
            }

            IEnumerable<string> Candidates()
            {
                // Looks one level down under every folder of CommonApplicationData, because the
                // test does not fix which folder SaveOverrides writes to.
                return Directory.GetDirectories(common).Select(d => Path.Combine(d, "Framework", "PluginOverrides.xml"));
            }

            /// <summary>
            /// The override file that was written last.
            /// </summary>
            public string Written
            {
                // The file SaveOverrides touched most recently. Enumerable.Last throws
                // InvalidOperationException when no candidate exists.
                get { return Candidates().Where(File.Exists).OrderBy(File.GetLastWriteTimeUtc).Last(); }
            }

            public void Dispose()
            {
                // New folders with a Framework subfolder are taken to be the test's own and
                // deleted. Their files are then gone before the loop below lists the candidates.
                foreach (string folder in Directory.GetDirectories(common).Where(d => !folders.Contains(d) && Directory.Exists(Path.Combine(d, "Framework"))))
                {
                    Directory.Delete(folder, true);
                }
                // Each remaining candidate either gets its recorded bytes back or, when it didn't
                // exist before, is deleted.
                foreach (string file in Candidates().Where(File.Exists))
                {
                    if (files.ContainsKey(file))
                    {
                        File.WriteAllBytes(file, files[file]);
                    }
                    else
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        static PluginController.OverrideRecord Record(string original, string overrideName)
        {
            return new PluginController.OverrideRecord { OriginalName = original, OverrideName = overrideName };
        }

        [Fact]
        public void BuildJobsPluginOverridesAreWrittenAndReadBackUpToABadEntry()
        {
            using (OverrideFiles files = new OverrideFiles())
            {
                PluginController.SaveOverrides(new List<PluginController.OverrideRecord>
                {
                    Record("Plugin.A", "Plugin.A2"),
                    Record("Plugin.B", string.Empty),
                    Record("Plugin.C", "Plugin.C3")
                });
                // Plugin.B's empty override is left out of what LoadPluginOverrides returns. The
                // test doesn't tell whether it is dropped on saving or on loading.
                Assert.Equal(new Dictionary<string, string> { { "Plugin.A", "Plugin.A2" }, { "Plugin.C", "Plugin.C3" } }, PluginController.LoadPluginOverrides());

                // A second entry for the same plug-in ends the reading; what was read stays.
                PluginController.SaveOverrides(new List<PluginController.OverrideRecord>
                {
                    Record("Plugin.A", "Plugin.A2"),
                    Record("Plugin.A", "Plugin.A3"),
                    Record("Plugin.C", "Plugin.C3")
                });
                // Reading stops at the second Plugin.A. A2, read before it, stays, and C3, which
                // comes after it, is never read.
                Assert.Equal(new Dictionary<string, string> { { "Plugin.A", "Plugin.A2" } }, PluginController.LoadPluginOverrides());

                // Overwriting the newest override file with text that isn't XML must give an empty
                // dictionary, not an exception.
                File.WriteAllText(files.Written, "not xml");
                Assert.Empty(PluginController.LoadPluginOverrides());
            }
        }
    }
}
