/*
 * Enumerations for escape elements: element roles, drag constraints and door kinds.
 */
namespace Escape.Core
{
    public enum ElementType
    {
        Affect,
        Affected,
        Key,
        Door,
        Flag
    }

    public enum DragType
    {
        Free,
        Horizontal,
        Vertical,
        CopyDrag
    }

    public enum DoorType
    {
        Normal
    }
}
