/*
 * Undoable record of a placeable taken from the panel into the level: Execute shows it at the
 * spawn position and destroys its preview, while Undo hides it and rebuilds every preview from the
 * level so its preview returns.
 */
using UnityEngine;

public class SpawnPlaceableCommand : UndoableCommand
{
    private Placeable p;
    private PlaceablesPanel pPanel;
    private UnityEngine.Vector3 spawnPosition;
    private Level currentLevel;
    public SpawnPlaceableCommand(Placeable p, PlaceablesPanel placeablesPanel, UnityEngine.Vector3 spawnPosition, Level currentLevel)
    {
        this.p = p;
        this.pPanel = placeablesPanel;
        this.spawnPosition = spawnPosition;
        this.currentLevel = currentLevel;
    }
    public override void Execute()
    {
        p.SetPositionAndVisibility(spawnPosition, true);
        pPanel.TryDestroy(pPanel.Placeable2Image(p));
    }

    public override void Undo()
    {
        p.SetPositionAndVisibility(UnityEngine.Vector2.zero, false);
        pPanel.Clear();
        pPanel.GeneratePreviews(currentLevel);
    }
}
