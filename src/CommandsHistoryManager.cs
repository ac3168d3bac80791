/*
 * Turns one press and release of a placeable into an undoable command. MouseDown snapshots the
 * placeable's active flag and position, and MouseUp compares them with the current state to record
 * a move, a spawn or an unspawn, then clears the placeable, so MouseDown must come first. Undo
 * reverts the newest command, and the stack keeps at most undoStackSize of them, dropping the
 * oldest.
 */
using UnityEngine;

public class CommandsHistoryManager
{
    private CircularStack<UndoableCommand> undoStack;
    private PlaceablesPanel pPanel;
    private Placeable placeable;
    private bool placeableInitiallyActive;
    private UnityEngine.Vector2 placeableInitialPosition;
    private Level currentLevel;
    public CommandsHistoryManager(int undoStackSize, PlaceablesPanel panel, Level currentLevel)
    {
        undoStack = new CircularStack<UndoableCommand>(undoStackSize);
        pPanel = panel;
        this.currentLevel = currentLevel;
    }
    public void MouseDown(Placeable affectedPlaceable)
    {
        placeable = affectedPlaceable;
        if (affectedPlaceable != null)
        {
            placeableInitiallyActive = affectedPlaceable.IsActive;
            placeableInitialPosition = affectedPlaceable.GetPosition();
        }
    }
    public void MouseUp()
    {
        // Skipped when no placeable was pressed.
        if (placeable)
        {
            //Vive la complicated logic
            if(placeable.IsActive == placeableInitiallyActive)
            {
                if (placeable.GetPosition() != placeableInitialPosition) //a tap that moves nothing records nothing
                    RecordCommand(new MoveCommand(placeable, placeableInitialPosition, placeable.GetPosition())); //position change
            }
            else if (placeable.IsActive)
                RecordCommand(new SpawnPlaceableCommand(placeable, pPanel, placeable.GetPosition(), currentLevel)); //spawned
            else if (!placeable.IsActive)
                RecordCommand(new UnspawnPlaceableCommand(placeable, pPanel, placeableInitialPosition, currentLevel)); //unspawned
        }

        placeable = null;
    }
    private void RecordCommand(UndoableCommand cmd)
    {
        if (cmd == null)
            return;
        undoStack.Push(cmd);
    }
    public void Undo()
    {
        // An empty stack yields null here, so Undo with no history does nothing.
        UndoableCommand cmd = undoStack.Pop();
        if (cmd != null)
            cmd.Undo();
    }
}
