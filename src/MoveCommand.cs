/*
 * Stores a placeable's drag start and end; Undo moves it back to the start and Execute to the end,
 * both keeping it visible. The end arrives as a Vector3 and keeps only x and y.
 */
using UnityEngine;

public class MoveCommand : UndoableCommand
{
    private Placeable selectedPlaceable;
    private UnityEngine.Vector2 initialPosition, finalPosition;
    public MoveCommand(Placeable selectedPlaceable, UnityEngine.Vector2 initialPosition, UnityEngine.Vector3 finalPosition)
    {
        this.selectedPlaceable = selectedPlaceable;
        this.initialPosition = initialPosition;
        this.finalPosition = finalPosition;
    }
    public override void Execute()
    {
        selectedPlaceable.SetPositionAndVisibility(finalPosition, true);
    }
    public override void Undo()
    {
        selectedPlaceable.SetPositionAndVisibility(initialPosition, true);
    }
}
