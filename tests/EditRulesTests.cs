/*
 * Checks two editing rules. UndoManager behaves as a pair of stacks in which Do records a board
 * and drops the redo history. ChangeTip leaves the robot's start cell alone until RemoveHerbert.
 */
using Xunit;

namespace HerbertEditor.Tests
{
    public class EditRulesTests
    {
        [Fact]
        public void ANewEditDropsTheRedoHistory()
        {
            UndoManager undo = new UndoManager();
            undo.Do("a");
            undo.Do("b");
            Assert.Equal("b", undo.Undo("c"));
            Assert.True(undo.CanRedo);
            // The undo stack is now a, b; after this Do it is a, d, and the redo entry c is gone.
            undo.Do("d");
            Assert.False(undo.CanRedo);
            Assert.Equal("d", undo.Undo("e"));
            Assert.Equal("a", undo.Undo("d"));
            Assert.False(undo.CanUndo);
        }

        [Fact]
        public void ChangeTipLeavesTheStartCellUntilTheRobotIsRemoved()
        {
            Stage stage = new Stage();
            stage.SetDefaultStage();
            stage.ChangeTip(12, 12, 'x');
            stage.Update();
            Assert.Equal('.', stage.CellData[12, 12]);
            Assert.Equal(12, stage.StartX);

            stage.RemoveHerbert();
            stage.ChangeTip(12, 12, 'x');
            stage.Update();
            Assert.Equal('x', stage.CellData[12, 12]);
        }
    }
}
