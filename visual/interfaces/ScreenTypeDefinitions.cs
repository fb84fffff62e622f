/*
 * Names and enumerations for screen layouts: string constants for the screen, screen part and
 * control definition names, the kinds of screen region, the Inline or Block children style, and
 * the control types.
 */
namespace dortezo.visual.interfaces
{
	public sealed class ScreenTypeDefinitions
	{
		#region Constants
		/// <summary>
		/// Each constant's value is the same text as its own name.
		/// </summary>
		public const string ScreenDefinition = "ScreenDefinition";
		public const string ScreenDefinitions = "ScreenDefinitions";
		public const string ScreenPartDefinition = "ScreenPartDefinition";
		public const string ScreenPartDefinitions = "ScreenPartDefinitions";
		public const string ControlDefinition = "ControlDefinition";
		public const string ControlDefinitions = "ControlDefinitions";
		#endregion

		#region Types
		public enum ScreenDefinitionType
		{	Screen
		,	ScreenPart
		,	ButtonBar
		,	ControlBar
		,	Footer
		,	Header
		,	MainArea
		,	ScrollArea
		,	Content
		,	Space
		}

		public enum ScreenPartChildenStyle
		{	Inline
		,	Block
		}

		public enum ControlType
		{ Label
		, TextBox
		, TextArea
		, CheckBox
		, CheckBoxList
		, DropDownList
		, DataList
		, GridView
		, DetailView
		, Image
		}
		#endregion
	}
}
