using System.Drawing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HerbertEditor.Tests
{
    /// <summary>
    /// The main window, created as Program creates it; needs a display (Xvfb).
    /// </summary>
    public class MainFormTests
    {
        // The robot tile's placeholder colour, as drawn at a cell by ImageManager.
        private static readonly Color Robot = Color.FromArgb(0x20, 0x50, 0xC0);

        private static Color Cell(MainForm form, int x, int y)
        {
            return ((Bitmap)form.picture.Image).GetPixel(x * 12 + 15, y * 12 + 14);
        }

        [Fact]
        public void OpensOnTheDefaultBoardWithTheRobotOnTheCentreCell()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Assert.Equal(Robot.ToArgb(), Cell(form, 12, 12).ToArgb());
                Assert.NotEqual(Robot.ToArgb(), Cell(form, 11, 12).ToArgb());
                Assert.Equal(0, form.stage.MaxPoint);
            }
        }
    }
}
