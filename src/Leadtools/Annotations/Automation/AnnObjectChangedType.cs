/*
 * Labels the kind of change made to an annotation object, from ordering, locking and redaction to
 * edits of single properties.
 */
namespace Leadtools.Annotations.Automation
{
	public enum AnnObjectChangedType
	{
		/// <summary>
		/// As the first member, None has value zero, the default for this enum.
		/// </summary>
		None,
		BringToFront,
		SendToBack,
		Deleted,
		Lock,
		Unlock,
		Paste,
		Flip,
		RealizeRedaction,
		RestoreRedaction,
		ApplyEncryptor,
		ApplyDecryptor,
		Name,
		Hyperlink,
		Text,
		Picture,
		Pictures,
		Ruler,
		Stroke,
		Fill,
		Font,
		Encrypt,
		Polygon,
		Curve,
		Protractor,
		RubberStamp,
		Point,
		Audio,
		Thumbs,
		Hilite,
		DesignerDraw,
		DesignerEdit,
		ResetRotatePoints,
		Fixed,
		Added,
		Modified,
		Metadata
	}
}
