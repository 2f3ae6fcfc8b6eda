using System.Drawing;
using System.Windows.Forms;

namespace HerbertEditor
{
    /// <summary>
    /// The main window: the board drawn by ImageManager from one Stage.
    /// </summary>
    public class MainForm : Form
    {
        internal Stage stage = new Stage();
        private ImageManager imageManager;
        internal PictureBox picture = new PictureBox();

        public MainForm()
        {
            Text = "HerbertEditor";
            ClientSize = new Size(335, 335);
            imageManager = new ImageManager(typeof(MainForm));
            stage.SetDefaultStage();
            picture.SetBounds(8, 8, 319, 319);
            Controls.Add(picture);
            Redraw();
        }

        private void Redraw()
        {
            Image old = picture.Image;
            picture.Image = imageManager.GetField(stage);
            // GetField makes a new bitmap each call; the shown one is freed at once.
            if (old != null) old.Dispose();
        }
    }
}
