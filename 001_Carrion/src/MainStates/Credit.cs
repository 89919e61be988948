/*
 * Holds one credits entry, a title and a name, plus an Equal flag that the two-argument
 * constructor leaves false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.GUI;
using RallaNo;

namespace Carrion.MainStates
{
	public class Credit
	{
		public string Title;
		public string Name;
		public bool Equal;

		public Credit(string Title, string Name)
		{
			this.Title = Title;
			this.Name = Name;
			Equal = false;
		}

		public Credit(string Title, string Name, bool Equal)
		{
			this.Title = Title;
			this.Name = Name;
			this.Equal = Equal;
		}
	}
}
