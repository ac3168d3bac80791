/// <summary>
/// Abstract command objects: Execute runs an action, and UndoableCommand adds Undo to reverse it.
/// </summary>
public abstract class Command
{
	public abstract void Execute();
}

public abstract class UndoableCommand : Command {
	public abstract void Undo();
}
