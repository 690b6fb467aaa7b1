/*
 * A row of a TouchList, drawn at its index with the list's width and row height.
 */
public interface ITouchListItem {
	void Draw(int idx, float width, float height);
}
