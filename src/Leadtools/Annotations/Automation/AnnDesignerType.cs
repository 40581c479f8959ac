/*
 * Names which designer mode applies: none, draw, run or edit.
 */
namespace Leadtools.Annotations.Automation
{
	public enum AnnDesignerType
	{
		None,
		Draw,
		Run,
		Edit
	}
}
