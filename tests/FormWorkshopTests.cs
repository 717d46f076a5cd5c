/*
 * DRIVES THE WORKSHOP WINDOW END TO END THROUGH THE PROGRAM'S OWN MAIN. RUN QUEUES A ONE-SHOT
 * TIMER AND THEN INVOKES THE ENTRY POINT, WHICH BLOCKS IN THE MESSAGE LOOP; THE TICK FINDS THE
 * OPEN FORM, AWAITS THE TEST'S STEPS AND CLOSES THE FORM SO MAIN CAN RETURN. BROWSE, UPLOAD AND
 * UNTIL ARE THE STEPS' TOOLS, AND EVERY UPLOAD IS READ BACK FROM THE WORKSHOP FOLDER UNDER TEMP.
 * TESTS RUN ONE AT A TIME BECAUSE THEY SHARE THE OPEN-FORMS LIST AND THAT FOLDER.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelleZo.Forms.Tests
{
    // EACH TEST STARTS THE PROGRAM THROUGH ITS OWN MAIN AND DRIVES THE WINDOW IT OPENS
    public class FormWorkshopTests
    {
        /// <summary>
        /// ONE RANDOM FOLDER UNDER TEMP FOR THE WHOLE CLASS, HOLDING THE GENERATED IMAGES.
        /// </summary>
        private static readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        // RUNS MAIN, THEN THE STEPS ON ITS WINDOW, THEN CLOSES IT
        private static void Run(Func<FormWorkshop, Task> steps)
        {
            // THE STEPS RUN INSIDE THE MESSAGE LOOP, SO A FAILURE IS KEPT HERE AND RETHROWN WITH
            // ITS OWN STACK AFTER MAIN RETURNS.
            ExceptionDispatchInfo error = null;
            Timer start = new Timer { Interval = 100 };
            start.Tick += async (s, e) =>
            {
                // STOPPED FIRST BECAUSE THE AWAIT HANDS CONTROL BACK TO THE LOOP, WHERE A RUNNING
                // TIMER WOULD TICK AGAIN AND START THE STEPS TWICE.
                start.Stop();
                FormWorkshop form = Application.OpenForms.OfType<FormWorkshop>().Single();
                try { await steps(form); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                // RUNS AFTER A FAILURE TOO; CLOSING THE MAIN FORM ENDS APPLICATION.RUN, SO MAIN
                // REACHES SHUTDOWN AND INVOKE RETURNS.
                form.Close();
            };
            start.Start();
            // MAIN IS STATIC WITH NO PARAMETERS, HENCE NULL TARGET AND ARGUMENTS.
            typeof(FormWorkshop).Assembly.EntryPoint.Invoke(null, null);
            error?.Throw();
        }

        /// <summary>
        /// WRITES A BLANK PNG OF THE GIVEN SIZE; ITS NAME WITHOUT EXTENSION IS WHAT THE TESTS
        /// EXPECT AS THE DEFAULT TITLE.
        /// </summary>
        private static string Image(string name, int width, int height)
        {
            string path = Path.Combine(folder, name + ".png");
            using (Bitmap bitmap = new Bitmap(width, height))
                bitmap.Save(path, ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// DEPTH FIRST, EACH CONTROL BEFORE ITS CHILDREN.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// SEARCHES NESTED CONTROLS; SINGLE THROWS IF THE NAME IS MISSING OR REPEATED.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        // CHOOSES THE FILE IN MONO'S OWN OPEN DIALOG, WHICH TICKS THIS TIMER WHILE IT IS SHOWN
        private static void Browse(FormWorkshop form, string path)
        {
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                // UNTIL THE DIALOG OPENS, THE MAIN FORM IS THE ONLY ONE, SO THE TICK RETURNS AND
                // TRIES AGAIN.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (dialog == null) return;
                answer.Stop();
                // THE EXACT TYPE CHECK SKIPS DERIVED COMBO BOXES; THE EDITABLE ONE TAKES THE FILE
                // PATH.
                All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All(dialog).OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            answer.Start();
            // BLOCKS WHILE THE MODAL DIALOG RUNS, SO THE FILE IS CHOSEN BEFORE THE TIMER IS
            // DISPOSED.
            form.btnBrowseWorkshop.PerformClick();
            answer.Dispose();
        }

        /// <summary>
        /// POLLS EVERY 50 MS AND FAILS AFTER 200 CHECKS, ABOUT TEN SECONDS.
        /// </summary>
        private static async Task Until(Func<bool> done)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < 200, "timed out");
                await Task.Delay(50);
            }
        }

        // UPLOADS AND RETURNS THE LOCAL WORKSHOP'S RECORD OF THE NEW ITEM
        private static async Task<string[]> Upload(FormWorkshop form)
        {
            TextBox id = Find<TextBox>(form, "textBoxWorkshopID");
            form.btnUpload.PerformClick();
            // THE ID BOX READS 0 UNTIL THE PUBLISHED ID ARRIVES; THAT ID NAMES THE ITEM'S FOLDER.
            await Until(() => id.Text != "0");
            return File.ReadAllLines(Path.Combine(Path.GetTempPath(), "workshop", id.Text, "item.txt"));
        }

        [Fact]
        public void ChoosingAnImageAcceptsOnly512x512() => Run(form =>
        {
            TextBox path = Find<TextBox>(form, "browseTextBoxWorkshop"), id = Find<TextBox>(form, "textBoxWorkshopID");
            PictureBox preview = Find<PictureBox>(form, "pictureBoxWorkshop");

            // A NONZERO ID, SO THE CHECK BELOW SHOWS THAT AN ACCEPTED IMAGE RESETS IT TO 0.
            id.Text = "7";
            string skin = Image("GreenSkin", 512, 512);
            Browse(form, skin);
            Assert.Equal(skin, path.Text);
            Assert.NotNull(preview.Image);
            Assert.Equal("GreenSkin", form.textBoxWorkshopName.Text);
            Assert.Equal("0", id.Text);

            Browse(form, Image("Tall", 512, 513));
            // 513 ROWS IS ONE TOO MANY, SO THE PATH BOX SHOWS THE ERROR AND THE PREVIEW AND NAME
            // ARE RESET.
            Assert.Equal("Image resolution has a large size!    Must be 512x512", path.Text);
            Assert.Null(preview.Image);
            Assert.Equal("workshop name", form.textBoxWorkshopName.Text);

            // THE GOOD IMAGE AGAIN, SO THE RESET BELOW CAN ONLY COME FROM THE NARROW ONE.
            Browse(form, skin);
            Browse(form, Image("Narrow", 511, 512));
            Assert.Equal("Image resolution has a small size!    Must be 512x512", path.Text);
            Assert.Null(preview.Image);
            Assert.Equal("workshop name", form.textBoxWorkshopName.Text);
            return Task.CompletedTask;
        });

        [Fact]
        public void TheLastNonBlankNameIsTheTitle() => Run(async form =>
        {
            form.textBoxWorkshopName.Text = "Red Skin";
            // BEFORE AN IMAGE IS CHOSEN, A TYPED NAME DOES NOT STICK.
            Assert.Equal("workshop name", form.textBoxWorkshopName.Text);

            Browse(form, Image("BlueSkin", 512, 512));
            form.textBoxWorkshopName.Text = "Red Skin";
            // A BLANK NAME LEAVES THE LAST NON-BLANK ONE AS THE TITLE.
            form.textBoxWorkshopName.Text = "  ";
            Assert.Contains("title=Red Skin", await Upload(form));
        });

        [Fact]
        public void UploadPublishesTheSkinOrFailsAndUnlocks() => Run(async form =>
        {
            // NOTHING IS CHOSEN, SO THE UPLOAD FAILS; BROWSING IS LOCKED WHILE IT RUNS.
            form.btnUpload.PerformClick();
            Assert.False(form.btnBrowseWorkshop.Enabled);
            await Until(() => form.btnUpload.Text == "Upload has failed");
            await Until(() => form.btnUpload.Text == "Upload");
            Assert.True(form.btnUpload.Enabled && form.btnBrowseWorkshop.Enabled && form.textBoxWorkshopName.Enabled);
            // THE PROGRESS BAR IS BACK AT ZERO.
            Assert.Equal(0, form.progressWorkshopBar.Value);

            // A REJECTED IMAGE IS NOT UPLOADED
            Browse(form, Image("Big", 600, 600));
            form.btnUpload.PerformClick();
            await Until(() => form.btnUpload.Text == "Upload has failed");
            await Until(() => form.btnUpload.Text == "Upload");

            Browse(form, Image("YellowSkin", 512, 512));
            // THE RECORD HOLDS THE APP ID GIVEN TO INIT, THE IMAGE NAME AS TITLE AND PUBLIC
            // VISIBILITY.
            Assert.Equal(new[] { "app=252490", "type=Microtransaction", "title=YellowSkin",
                "description=Uploaded with PelleZo.example by Alex & Sam", "tags=Skin,Version3", "visibility=Public" },
                await Upload(form));

            // THE FORM UNLOCKS AFTER A SUCCESS TOO, ALSO WHERE THE PAGE CANNOT BE OPENED
            await Until(() => form.btnUpload.Text == "Upload");
            Assert.True(form.btnUpload.Enabled && form.btnBrowseWorkshop.Enabled && form.textBoxWorkshopName.Enabled);
        });
    }
}
