/*
 * Delegate that takes a player name and returns that player's score rows as an Array.
 */
#pragma warning disable 1591

namespace CompilerGenerated
{
	[global::System.Serializable]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("booc", "0.9.4.11")]
	public delegate global::UnityScript.Lang.Array PlayerScoresCallable(object playerName);
}
#pragma warning restore 1591
