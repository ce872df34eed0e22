using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace VallaNix
{
	internal partial class RadTabPanel : Panel
	{
	}
}
