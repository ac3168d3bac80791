/*
 * Undoable record of a placeable dragged back into the panel: Execute hides it and rebuilds all
 * previews from the level, and Undo shows it again where it sat before the drag and destroys its
 * preview.
 */
using UnityEngine;

public class UnspawnPlaceableCommand : UndoableCommand
{
    private Placeable p;
    private PlaceablesPanel pPanel;
    private UnityEngine.Vector3 originalPosition;
    private Level currentLevel;
    public UnspawnPlaceableCommand(Placeable placeable, PlaceablesPanel placeablesPanel, UnityEngine.Vector3 originalPosition, Level currentLevel)
    {
        this.p = placeable;
        this.pPanel = placeablesPanel;
        this.originalPosition = originalPosition;
        this.currentLevel = currentLevel;
    }
    public override void Execute()
    {
        p.SetPositionAndVisibility(UnityEngine.Vector2.zero, false);
        pPanel.Clear();
        pPanel.GeneratePreviews(currentLevel);
    }
    public override void Undo()
    {
        p.SetPositionAndVisibility(originalPosition, true);
        pPanel.TryDestroy(pPanel.Placeable2Image(p));
    }
}
