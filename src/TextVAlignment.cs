/*
 * Vertical alignment of a RichText block.
 */
public enum TextVAlignment {
	Top,
	Middle,
	Bottom
}
