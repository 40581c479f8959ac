/*
 * Lists the four drag-and-drop stages: enter, leave, over and drop.
 */
namespace Leadtools.Annotations.Automation
{
	public enum AnnDragDropOperation
	{
		Enter,
		Leave,
		Over,
		Drop
	}
}
