/// <summary>
/// Kinds of draggable object, one per menu section such as Chapter or Credits.
/// </summary>
public enum DragObjectType{
	Chapter,
	Info,
	Netwars,
	Options,
	Help,
	Credits,
}
