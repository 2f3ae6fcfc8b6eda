/*
 * Runs the board editor and the program runner on one Stage. Before each board edit, the current
 * Stage.Problem string goes to UndoManager, and undo or redo swap a stored string back in. Every
 * edit is refused unless state is Stop. Play compiles the code box into an Interpreter. A 50 ms
 * timer then takes one command per tick, applies it with Stage.Step, extends the trail through
 * ImageManager and redraws, and it pauses when the program ends or the board is cleared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HerbertEditor
{
    /// <summary>
    /// The main window: the board drawn by ImageManager from one Stage, a palette that paints cells
    /// on it, undo and redo of the edits, and a runner that steps the robot through a program.
    /// </summary>
    public class MainForm : Form
    {
        // The cell kinds of the palette, in the order of ImageManager.Tips.
        private const string Kinds = "uo*x.";
        internal Stage stage = new Stage();
        private ImageManager imageManager;
        private UndoManager undoManager = new UndoManager();
        private Interpreter interpreter;
        internal ExecuteState state = ExecuteState.Stop;
        /// <summary>
        /// Index into Kinds of the chosen palette kind; the constructor sets it to 1, the target
        /// 'o'.
        /// </summary>
        internal int selected;
        internal PictureBox picture = new PictureBox();
        internal Button[] palette = new Button[5];
        internal Button undoButton, redoButton;
        internal TextBox codeBox = new TextBox();
        internal Label pointLabel = new Label();
        internal Label messageLabel = new Label();
        internal Timer timer = new Timer();

        public MainForm()
        {
            Text = "HerbertEditor";
            ClientSize = new Size(510, 370);
            imageManager = new ImageManager(typeof(MainForm));
            stage.SetDefaultStage();
            picture.SetBounds(8, 8, 319, 319);
            picture.MouseDown += new MouseEventHandler(PictureMouseDown);
            Controls.Add(picture);
            for (int i = 0; i < 5; i++)
            {
                palette[i] = AddButton("", 335 + i * 34, 8, 30, new EventHandler(PaletteClick));
                // The Tag carries the index that PaletteClick reads back to choose the kind.
                palette[i].Tag = i;
            }
            AddButton("", 335, 46, 30, new EventHandler(DeleteClick)).Image = imageManager.Delete;
            undoButton = AddButton("Undo", 369, 46, 64, new EventHandler(UndoClick));
            redoButton = AddButton("Redo", 437, 46, 64, new EventHandler(RedoClick));
            codeBox.Multiline = codeBox.AcceptsReturn = true;
            codeBox.ScrollBars = ScrollBars.Both;
            codeBox.Font = new Font(FontFamily.GenericMonospace, 10);
            codeBox.SetBounds(335, 84, 166, 170);
            Controls.Add(codeBox);
            AddButton("Play", 335, 260, 52, new EventHandler(PlayClick));
            AddButton("Pause", 392, 260, 52, new EventHandler(PauseClick));
            AddButton("Stop", 449, 260, 52, new EventHandler(StopClick));
            pointLabel.SetBounds(335, 298, 166, 20);
            messageLabel.SetBounds(8, 334, 494, 32);
            Controls.Add(pointLabel);
            Controls.Add(messageLabel);
            timer.Interval = 50;
            timer.Tick += new EventHandler(TimerTick);
            undoManager.Change += new EventHandler(UndoChange);
            // Change fires only when the history changes, so this call sets the buttons' first
            // state (both disabled). It must come after both buttons exist.
            UndoChange(null, EventArgs.Empty);
            SelectKind(1);
            Redraw();
        }

        private Button AddButton(string text, int x, int y, int width, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, y, width, 30);
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void Redraw()
        {
            Image old = picture.Image;
            picture.Image = imageManager.GetField(stage);
            // GetField makes a new bitmap each call; the shown one is freed at once.
            if (old != null) old.Dispose();
            pointLabel.Text = stage.Point + " / " + stage.MaxPoint;
        }

        private void SelectKind(int kind)
        {
            selected = kind;
            for (int i = 0; i < 5; i++) palette[i].Image = imageManager.Tips[i][i == kind ? 1 : 0];
        }

        private void PaletteClick(object sender, EventArgs e)
        {
            SelectKind((int)((Button)sender).Tag);
        }

        internal void PictureMouseDown(object sender, MouseEventArgs e)
        {
            // Cells are 12 pixels square, counted from (9, 8): a click at (51, 62) gives (42 / 12,
            // 54 / 12) = (3, 4).
            int x = (e.X - 9) / 12, y = (e.Y - 8) / 12;
            // The e.X and e.Y checks matter because C# integer division truncates toward zero: e.X
            // = 5 gives (5 - 9) / 12 = 0, which would land in column 0. On the right, e.X = 318
            // gives 309 / 12 = 25, past column 24.
            if (state != ExecuteState.Stop || e.X < 9 || e.Y < 8 || x >= 25 || y >= 25) return;
            // Records the board before the change, so that Undo returns to it.
            undoManager.Do(stage.Problem);
            char c = Kinds[selected];
            // RemoveHerbert takes the robot off its old start first, so after the paint it stands
            // only on the new cell, as the tests check.
            if (c == 'u') stage.RemoveHerbert();
            stage.ChangeTip(x, y, c);
            // The tests read CellData and MaxPoint only after Update, which brings MaxPoint in
            // line with the painted targets.
            stage.Update();
            Redraw();
        }

        internal void DeleteClick(object sender, EventArgs e)
        {
            if (state != ExecuteState.Stop) return;
            // Reset to the default board is an edit like any other, so the board before it is
            // recorded.
            undoManager.Do(stage.Problem);
            stage.SetDefaultStage();
            Redraw();
        }

        internal void UndoClick(object sender, EventArgs e)
        {
            if (state != ExecuteState.Stop || !undoManager.CanUndo) return;
            // Undo is given the current board so it can keep it for Redo, and returns the earlier
            // one.
            stage.Problem = undoManager.Undo(stage.Problem);
            Redraw();
        }

        internal void RedoClick(object sender, EventArgs e)
        {
            if (state != ExecuteState.Stop || !undoManager.CanRedo) return;
            stage.Problem = undoManager.Redo(stage.Problem);
            Redraw();
        }

        private void UndoChange(object sender, EventArgs e)
        {
            undoButton.Enabled = undoManager.CanUndo;
            redoButton.Enabled = undoManager.CanRedo;
        }

        internal void PlayClick(object sender, EventArgs e)
        {
            // Only a start from Stop compiles the code and resets the run; from Pause, the
            // existing interpreter and robot position carry on.
            if (state == ExecuteState.Stop)
            {
                try
                {
                    interpreter = new Interpreter(codeBox.Text);
                }
                catch (InterpreterException ex)
                {
                    // A syntax error leaves state at Stop and the timer off, with only the message
                    // shown.
                    messageLabel.Text = ex.Message;
                    return;
                }
                // Start and InitLine come only after a successful compile, so bad code leaves the
                // board as it was.
                stage.Start();
                imageManager.InitLine(stage);
                messageLabel.Text = "";
            }
            state = ExecuteState.Play;
            timer.Start();
        }

        internal void PauseClick(object sender, EventArgs e)
        {
            // Pause is taken only from Play, keeping the interpreter and robot for a later Play.
            if (state != ExecuteState.Play) return;
            timer.Stop();
            state = ExecuteState.Pause;
        }

        internal void StopClick(object sender, EventArgs e)
        {
            // Stop works from any state; the tests show the robot back on its start and the trail
            // gone after the redraw.
            timer.Stop();
            stage.Stop();
            state = ExecuteState.Stop;
            messageLabel.Text = "";
            Redraw();
        }

        internal void TimerTick(object sender, EventArgs e)
        {
            char c;
            try
            {
                c = interpreter.Step();
            }
            catch (InterpreterException ex)
            {
                // StopClick empties messageLabel, so the error text must be set after it.
                StopClick(null, null);
                messageLabel.Text = ex.Message;
                return;
            }
            // The end of the program leaves the robot and its trail in place until Stop.
            if (c == '\0')
            {
                PauseClick(null, null);
                return;
            }
            StepResult result = stage.Step(c);
            imageManager.UpdateLine(stage, result);
            Redraw();
            // Clear is checked after the step is drawn, so the run pauses showing the final
            // position and a full count such as "3 / 3".
            if (result == StepResult.Clear)
            {
                PauseClick(null, null);
                messageLabel.Text = "The board is cleared.";
            }
        }
    }
}
