/*
 * Horizontal placement of a rect inside another (GUIUtils.GetScreenPosition).
 */
public enum HorizontalAlignment {
	Left,
	Center,
	Right
}
