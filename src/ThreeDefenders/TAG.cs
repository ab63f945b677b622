/*
 * Groups shared string names, such as Castle and Player, as public static fields.
 */
using UnityEngine;

namespace ThreeDefenders
{
	public class TAG
	{
		public static string CASTLE = "Castle";
		public static string PLAYER = "Player";
		public static string PROJECTILE = "Projectile";
		public static string ENEMY = "Enemy";
		public static string WEAPON = "Weapon";
		public static string SPAWN_POINT = "SpawnPoint";
	}
}
