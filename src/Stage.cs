/*
 * Holds a 25x25 board parsed from a 625-character problem string and simulates Herbert walking on
 * it. The Problem setter rebuilds the cell grid, the start cell and the point count. ChangeTip and
 * RemoveHerbert change only the string until Update parses it again. Start resets position,
 * heading and collected points before a run, Step applies one command and reports the outcome, and
 * Stop returns Herbert to the start.
 */
using System;

namespace HerbertEditor
{
    public class Stage
    {
        /// <summary>
        /// Marks the points already collected in this run so each one counts only once.
        /// </summary>
        private bool[,] isGot;

        private string problem;
        public char[,] CellData { get; set; }
        public int Dir { get; private set; }
        public int Point { get; private set; }
        public int MaxPoint { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public int StartX { get; private set; }
        public int StartY { get; private set; }
        public bool isPlaying { get; private set; }
        public string Problem
        {
            get
            {
                return problem;
            }
            set
            {
                problem = value;
                CellData = new char[25, 25];
                MaxPoint = 0;
                for (int y = 0; y < 25; y++)
                {
                    for (int x = 0; x < 25; x++)
                    {
                        // The string is row-major: cell (x, y) is character x + 25*y, so (3, 1) is
                        // index 28.
                        var c = problem[x + 25 * y];
                        // Points are counted here; the 'u' start cell is recorded and stored in
                        // the grid as '.', while the problem string keeps its 'u'.
                        if (c == 'o') { MaxPoint++; }
                        else if (c == 'u') { StartX = x; StartY = y; c = '.'; }
                        CellData[x, y] = c;
                    }
                }
            }
        }
        public void SetDefaultStage()
        {
            problem = "";
            // Index 312 = 12 + 25*12, so the default start is the centre cell (12, 12).
            for (int i = 0; i < 625; i++) problem += i == 312 ? 'u' : '.';
            Problem = problem;
        }

        /// <summary>
        /// Headings are 0 up, 1 right, 2 down and 3 left, with y growing downward.
        /// </summary>
        private int[] dx = { 0, 1, 0, -1 };
        private int[] dy = { -1, 0, 1, 0 };
        public void Start()
        {
            X = StartX;
            Y = StartY;
            Point = Dir = 0;
            isGot = new bool[25, 25];
            isPlaying = true;
        }
        public void ChangeTip(int x, int y, char c)
        {
            // The start cell cannot be overwritten here.
            if (problem[x + y * 25] != 'u')
                problem = problem.Remove(x + y * 25, 1).Insert(x + y * 25, c.ToString());
        }
        public void RemoveHerbert()
        {
            problem = problem.Replace('u', '.');
        }
        public void Update()
        {
            Problem = problem;
        }

        /// <summary>
        /// 'r' turns clockwise; any character other than 's' or 'r' turns counter-clockwise, since
        /// adding 3 mod 4 is the same as subtracting 1.
        /// </summary>
        public StepResult Step(char c)
        {
            if (c == 's')
            {
                int xx = X + dx[Dir]; int yy = Y + dy[Dir];
                // A move off the board or into 'x' is ignored and reports None.
                if (xx >= 0 && xx < 25 && yy >= 0 && yy < 25 && CellData[xx, yy] != 'x')
                {
                    X = xx; Y = yy;
                    if (CellData[X, Y] == 'o' && !isGot[X, Y])
                    {
                        isGot[X, Y] = true;
                        Point++;
                        // For example, with MaxPoint 2 the first point returns Point and the
                        // second returns Clear.
                        if (Point != MaxPoint) return StepResult.Point;
                        else return StepResult.Clear;
                    }
                    else if (CellData[X, Y] == '*')
                    {
                        // Entering '*' clears every collected point, so all of them must be
                        // gathered again.
                        isGot = new bool[25, 25];
                        Point = 0;
                        return StepResult.Gray;
                    }
                }
            }
            else if (c == 'r') Dir = (Dir + 1) % 4;
            else Dir = (Dir + 3) % 4;
            return StepResult.None;
        }

        public void Stop()
        {
            isPlaying = false; X = StartX; Y = StartY; Point = Dir = 0;
        }
    }

    public enum StepResult
    {
        Clear,
        Gray,
        Point,
        None
    }
}
