/*
 * Vertical placement of a rect inside another (GUIUtils.GetScreenPosition).
 */
public enum VerticalAlignment {
	Top,
	Middle,
	Bottom
}
