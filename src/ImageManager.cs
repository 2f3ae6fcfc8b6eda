/*
 * Renders the 25x25 board as bitmaps by combining a cached field image, a trail of Herbert's path
 * and his sprite. The constructor loads embedded images and slices them into tile and sprite sets.
 * GetField redraws the field only when the stage's problem text changes, then overlays the trail
 * and sprite on a copy. InitLine must run before GetField is called while the stage is playing,
 * because the trail bitmap is created there; UpdateLine then extends the trail after each step.
 */
using System.Drawing;

namespace HerbertEditor
{
    public class ImageManager
    {
        private Bitmap baseImg; private Bitmap black; private Bitmap now; private Bitmap line;
        private Pen linePen = new Pen(new SolidBrush(Color.Black), 2);
        private Bitmap[] tip; private Bitmap[] herbert;
        private int[] converter;
        public Bitmap[][] Tips;
        public Bitmap Delete; public Bitmap Select;
        /// <summary>
        /// Images are embedded resources, located relative to the namespace of t.
        /// </summary>
        public ImageManager(System.Type t)
        {
            baseImg = new Bitmap(t, "img.base.png");
            black = new Bitmap(t, "img.black.png");
            // Sized 128 so any ASCII cell character can index it directly; characters not listed
            // read as index 0.
            converter = new int[128];
            converter['u'] = 0; converter['o'] = 1; converter['*'] = 2; converter['x'] = 3;
            Tips = new Bitmap[5][];
            for (int i = 0; i < 5; i++)
            {
                Tips[i] = new Bitmap[2];
                Tips[i][0] = new Bitmap(t, "img.tip" + i + ".png");
                Tips[i][1] = new Bitmap(t, "img.tip" + i + "y.png");
            }
            Delete = new Bitmap(t, "img.delete.png");

            // Slices the strip into four 12x12 tiles; drawing it at -12*i shifts tile i to the
            // origin, so i=2 shows strip pixels 24 to 35.
            Bitmap strip = new Bitmap(t, "img.tip.png");
            Graphics gr;
            tip = new Bitmap[4];
            for (int i = 0; i < 4; i++)
            {
                tip[i] = new Bitmap(12, 12);
                gr = Graphics.FromImage(tip[i]);
                gr.DrawImage(strip, -12 * i, 0);
                gr.Dispose();
            }

            // Each later sprite is the previous one turned 90 degrees clockwise, which matches the
            // order in which Stage.Dir advances on 'r'.
            herbert = new Bitmap[4];
            herbert[0] = new Bitmap(14, 14);
            gr = Graphics.FromImage(herbert[0]);
            gr.DrawImage(tip[0], 0, 1);
            gr.Dispose();
            for (int i = 1; i < 4; i++)
            {
                herbert[i] = new Bitmap(herbert[i - 1]);
                herbert[i].RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
        }

        private string problem = "";
        public Bitmap GetField(Stage stage)
        {
            // The field image is cached and rebuilt only when the problem text differs from the
            // one last drawn.
            if (stage.Problem != problem)
            {
                now = new Bitmap(baseImg);
                problem = stage.Problem;
                Graphics g = Graphics.FromImage(now);
                var f = stage.CellData;
                for (int y = 0; y < 25; y++)
                    for (int x = 0; x < 25; x++)
                    {
                        if (f[x, y] != '.')
                        {
                            if (f[x, y] == 'x')
                            {
                                // For each wall, an extra wall tile is placed 6 pixels toward a
                                // wall on the right or below, so neighbouring walls look joined.
                                if (x != 24 && f[x + 1, y] == 'x') DrawWallTip(g, x, y, 6, 0);
                                if (y != 24 && f[x, y + 1] == 'x') DrawWallTip(g, x, y, 0, 6);
                            }
                            // Tiles sit on a 12-pixel grid with a 9,8 pixel margin, so cell (2,3)
                            // is drawn at (33,44).
                            g.DrawImage(tip[converter[f[x, y]]], x * 12 + 9, y * 12 + 8);
                        }
                    }
                g.Dispose();
            }

            // Overlays are drawn on a copy, so the cached field never holds the trail or the
            // sprite.
            Bitmap ret = new Bitmap(now);
            Graphics graph = Graphics.FromImage(ret);
            // While playing, the sprite uses the current heading; otherwise it stands at the start
            // cell using sprite 0.
            if (stage.isPlaying)
            {
                graph.DrawImage(line, 0, 0);
                graph.DrawImage(herbert[stage.Dir], stage.X * 12 + 8, stage.Y * 12 + 8);
            }
            else graph.DrawImage(herbert[0], stage.StartX * 12 + 8, stage.StartY * 12 + 8);
            graph.Dispose();
            return ret;
        }
        private void DrawWallTip(Graphics g, int i, int j, int x, int y)
        {
            g.DrawImage(tip[3], i * 12 + 9 + x, j * 12 + 8 + y);
        }
        public void InitLine(Stage stage)
        {
            InitLine(stage.StartX, stage.StartY);
        }
        private int prevX; private int prevY;
        public void InitLine(int x, int y)
        {
            // Replaces the trail with a blank 319x319 bitmap, discarding the drawn path, and
            // starts the next segment at (x, y).
            line = new Bitmap(319, 319);
            prevX = x; prevY = y;
        }
        public void UpdateLine(Stage stage, StepResult result)
        {
            // A Gray step means the collected points were reset, so the trail restarts from the
            // current cell.
            if (result == StepResult.Gray) { InitLine(stage.X, stage.Y); return; }
            Graphics graph = Graphics.FromImage(line);
            // On Point or Clear the collected cell is covered in black; for None only the segment
            // is drawn, and it has zero length if the position did not change.
            if (result != StepResult.None) graph.DrawImage(black, stage.X * 12 + 10, stage.Y * 12 + 10);
            // Segments join cell centres at x*12+15, so cell (0,0) is centred at (15,15).
            graph.DrawLine(linePen, prevX * 12 + 15, prevY * 12 + 15, stage.X * 12 + 15, stage.Y * 12 + 15);
            graph.Dispose();
            prevX = stage.X; prevY = stage.Y;
        }
    }
}
