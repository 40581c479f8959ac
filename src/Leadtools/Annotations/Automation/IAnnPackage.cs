/*
 * Describes a package by author, description and display name, and returns its automation objects.
 */
namespace Leadtools.Annotations.Automation
{
	public interface IAnnPackage
	{
		string Author { get; }

		string Description { get; }

		string FriendlyName { get; }

		AnnAutomationObject[] GetAutomationObjects();
	}
}
