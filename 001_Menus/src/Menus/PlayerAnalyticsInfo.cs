/*
 * Carries a player's index, names and avatar as plain fields.
 */
using Types;

namespace Menus {
	public struct PlayerAnalyticsInfo {
		public int Index;
		public string Name;
		public string NickName;
		public AvatarType Avatar;
		}
}
