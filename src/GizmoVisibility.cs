/*
 * Sets when a rotation gizmo is shown: never, only when selected, or always.
 */
using UnityEngine;

public enum GizmoVisibility
{
    Never,
    Selection,
    Always          // Always Show
};
