/*
 * Checks the Interpreter and Stage on their own, without the form. Run collects the characters
 * Step returns until '\0', capped at 1000. Board builds a small 25-by-25 problem string with the
 * robot in the corner for movement and scoring tests.
 */
using Xunit;

namespace HerbertEditor.Tests
{
    public class RunRulesTests
    {
        private static string Run(string code)
        {
            Interpreter interpreter = new Interpreter(code);
            string steps = "";
            for (char c = interpreter.Step(); c != '\0' && steps.Length < 1000; c = interpreter.Step()) steps += c;
            return steps;
        }

        [Fact]
        public void ArgumentsAreSubstitutedCountedAndDroppedAtZero()
        {
            // A starts at 5 - 1 + 2 = 6, and each call emits s then B, so six calls give six "sr"
            // before A reaches 0.
            Assert.Equal("srsrsrsrsrsr", Run("a(A,B):sBa(A-1,B)\na(5-1+2,r)"));
            Assert.Equal("sr", Run("a(A):A\nb(B,C):BC\na(b(s,r))"));
            // A call whose first argument is 0 or below, here 0 and 2 - 3 = -1, emits nothing.
            Assert.Equal("l", Run("a(A):s\na(0)a(2-3)l"));
        }

        [Fact]
        public void StepReturnsZeroAtTheEndAndPastTheNestingLimit()
        {
            // A blank line between the definition and the main line is allowed.
            Assert.Equal("ss", Run("a:s\n\naa"));
            Interpreter interpreter = new Interpreter("a:as\na");
            // a recurses before emitting anything, and the first Step returns '\0' instead of
            // running without end.
            Assert.Equal('\0', interpreter.Step());
        }

        private static Stage Board(string column)
        {
            // The robot starts at the top of column 0, facing up; column lists the cells below it.
            char[] cells = new string('.', 625).ToCharArray();
            cells[0] = 'u';
            // Index (i + 1) * 25 is column 0 of row i + 1, and cell 1 holds a wall to the robot's
            // right.
            for (int i = 0; i < column.Length; i++) cells[(i + 1) * 25] = column[i];
            cells[1] = 'x';
            Stage stage = new Stage();
            stage.Problem = new string(cells);
            stage.Start();
            return stage;
        }

        [Fact]
        public void WallsAndEdgesBlockTheRobot()
        {
            Stage stage = Board("");
            Assert.Equal(StepResult.None, stage.Step('s'));
            stage.Step('r');
            // Facing right, the wall in cell 1 blocks the move; a second r faces down, and the
            // robot moves to row 1.
            Assert.Equal(StepResult.None, stage.Step('s'));
            Assert.Equal(0, stage.X);
            Assert.Equal(0, stage.Y);
            stage.Step('r');
            stage.Step('s');
            Assert.Equal(1, stage.Y);
        }

        [Fact]
        public void TargetsCountOnceAndGrayDropsThePoints()
        {
            Stage stage = Board("oo*");
            stage.Step('r');
            stage.Step('r');
            Assert.Equal(StepResult.Point, stage.Step('s'));
            stage.Step('l');
            stage.Step('l');
            stage.Step('s');
            stage.Step('l');
            stage.Step('l');
            // Returning to the collected target at row 1 scores nothing.
            Assert.Equal(StepResult.None, stage.Step('s'));
            Assert.Equal(1, stage.Point);
            Assert.Equal(StepResult.Clear, stage.Step('s'));
            // The row 2 target completes the two-target board; the '*' at row 3 then drops Point
            // to 0.
            Assert.Equal(StepResult.Gray, stage.Step('s'));
            Assert.Equal(0, stage.Point);
            stage.Step('r');
            stage.Step('r');
            // After the gray cell, the row 2 target scores again.
            Assert.Equal(StepResult.Point, stage.Step('s'));
            Assert.Equal(1, stage.Point);
        }
    }
}
