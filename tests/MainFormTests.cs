/*
 * Drives MainForm through its internal handlers and fields instead of real clicks and timer ticks.
 * Tests read pixels of the drawn board to find the robot and the trail. The assembly attribute
 * runs these tests one at a time. Each test shows the form, paints cells, runs programs and checks
 * the Stage, labels and buttons.
 */
using System.Drawing;
using System.Windows.Forms;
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
            // The point (x * 12 + 15, y * 12 + 14) lies inside cell (x, y); for cell 12, 12 that
            // is (159, 158), which PictureMouseDown maps back to (150 / 12, 150 / 12) = (12, 12).
            return ((Bitmap)form.picture.Image).GetPixel(x * 12 + 15, y * 12 + 14);
        }

        private static void Paint(MainForm form, int kind, int x, int y)
        {
            // The kind indexes "uo*x.": 0 is the robot, 1 a target and 3 a wall; the click must
            // come first to set selected.
            form.palette[kind].PerformClick();
            form.PictureMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, x * 12 + 15, y * 12 + 14, 0));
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

        [Fact]
        public void PaintsTargetsWallsAndANewStartOnCellsOnly()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                string empty = form.stage.Problem;
                // Neither click maps to a cell: x = 5 is left of the 9-pixel margin, and x = 318
                // falls in column 25. So nothing is recorded, and Undo stays disabled.
                form.PictureMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, 5, 100, 0));
                form.PictureMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, 318, 100, 0));
                Assert.Equal(empty, form.stage.Problem);
                Assert.False(form.undoButton.Enabled);

                Paint(form, 1, 3, 4);
                Paint(form, 3, 5, 4);
                Paint(form, 0, 20, 21);
                Assert.Equal('o', form.stage.CellData[3, 4]);
                Assert.Equal(1, form.stage.MaxPoint);
                Assert.Equal('x', form.stage.CellData[5, 4]);
                Assert.Equal(20, form.stage.StartX);
                Assert.Equal(21, form.stage.StartY);
                Assert.Equal(Robot.ToArgb(), Cell(form, 20, 21).ToArgb());
                // The old start cell no longer shows the robot.
                Assert.NotEqual(Robot.ToArgb(), Cell(form, 12, 12).ToArgb());
            }
        }

        [Fact]
        public void DeleteThenUndoThenRedo()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Paint(form, 1, 3, 4);
                string painted = form.stage.Problem;
                form.DeleteClick(null, null);
                // Delete resets to the default board, so the painted target is gone.
                Assert.Equal(0, form.stage.MaxPoint);
                Assert.Equal('.', form.stage.CellData[3, 4]);

                form.UndoClick(null, null);
                Assert.Equal(painted, form.stage.Problem);
                Assert.Equal('o', form.stage.CellData[3, 4]);
                // After the undo, the Delete board sits on the redo stack.
                Assert.True(form.redoButton.Enabled);

                form.RedoClick(null, null);
                Assert.Equal('.', form.stage.CellData[3, 4]);
                Assert.False(form.redoButton.Enabled);
                // Redo empties the redo stack, and the undo stack again holds the boards before
                // the paint and before the delete.
                Assert.True(form.undoButton.Enabled);
            }
        }

        private static void Run(MainForm form, string code)
        {
            form.codeBox.Text = code;
            form.PlayClick(null, null);
            // Ticks directly until the form pauses or stops, which disables the timer. The 1000
            // cap ends a program that never does.
            for (int i = 0; i < 1000 && form.timer.Enabled; i++) form.TimerTick(null, null);
        }

        [Fact]
        public void ARecursiveProgramCollectsEveryTargetAndClearsTheBoard()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Paint(form, 1, 12, 9);
                Paint(form, 1, 15, 9);
                Paint(form, 1, 15, 12);
                // Trace: the robot faces up, so sss goes from 12,12 to 12,9 and takes the first
                // target. Then r faces right, and the recursive a repeats this: sss to 15,9, r to
                // face down, sss to 15,12. That is the third target, so the run pauses with "3 /
                // 3".
                Run(form, "a:sssra\na");
                Assert.Equal("3 / 3", form.pointLabel.Text);
                Assert.Equal("The board is cleared.", form.messageLabel.Text);
                Assert.Equal(15, form.stage.X);
                Assert.Equal(12, form.stage.Y);
                Assert.Equal(Robot.ToArgb(), Cell(form, 15, 12).ToArgb());
                // The trail runs through the cell between the start and the first target.
                Assert.Equal(Color.Black.ToArgb(), ((Bitmap)form.picture.Image).GetPixel(159, 147).ToArgb());
            }
        }

        [Fact]
        public void PauseKeepsTheRobotAndStopPutsItBackOnItsStart()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.codeBox.Text = "a:sa\na";
                form.PlayClick(null, null);
                // Two ticks move the robot from row 12 to row 10.
                form.TimerTick(null, null);
                form.TimerTick(null, null);
                form.PauseClick(null, null);
                Assert.Equal(ExecuteState.Pause, form.state);
                Assert.False(form.timer.Enabled);
                Paint(form, 1, 3, 4);
                // Painting is refused while paused.
                Assert.Equal('.', form.stage.CellData[3, 4]);

                form.PlayClick(null, null);
                Assert.True(form.timer.Enabled);
                form.TimerTick(null, null);
                // Play from Pause resumes the same program: one more tick reaches row 9.
                Assert.Equal(9, form.stage.Y);

                form.StopClick(null, null);
                Assert.Equal(ExecuteState.Stop, form.state);
                Assert.False(form.timer.Enabled);
                Assert.Equal(12, form.stage.Y);
                Assert.Equal(Robot.ToArgb(), Cell(form, 12, 12).ToArgb());
                // (159, 147) is in cell 12, 11, where the trail ran; Stop leaves it unmarked.
                Assert.NotEqual(Color.Black.ToArgb(), ((Bitmap)form.picture.Image).GetPixel(159, 147).ToArgb());
            }
        }

        [Fact]
        public void BadCodeIsShownAndLeavesTheBoardStopped()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                // Empty code fails to compile in PlayClick, so the timer never starts and Run does
                // no ticks.
                Run(form, "");
                Assert.StartsWith("Syntax error", form.messageLabel.Text);
                Assert.Equal(ExecuteState.Stop, form.state);

                // This code compiles, but calling b fails during a step; the robot ends back on
                // row 12 of its start.
                Run(form, "a:sb\na");
                Assert.StartsWith("Run error", form.messageLabel.Text);
                Assert.Equal(ExecuteState.Stop, form.state);
                Assert.False(form.timer.Enabled);
                Assert.Equal(12, form.stage.Y);
            }
        }
    }
}
