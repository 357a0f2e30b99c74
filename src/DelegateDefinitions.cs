/*
 * Declares the callback signatures for tap and drag gestures, which pass positions as Vector2. The
 * stop-drag callback also receives the drag duration.
 */
using UnityEngine;

public delegate void TapBeginHandler();
public delegate void TapHandler(Vector2 position);

public delegate void StartDragHandler(Vector2 startPos);
public delegate void DragHandler(Vector2 newPos, Vector2 delta);
public delegate void StopDragHandler(Vector2 startPos, Vector2 endPos, float duration);
