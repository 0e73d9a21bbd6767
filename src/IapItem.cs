using UnityEngine;

/// <summary>
/// A store purchase: its name and price in US dollars, and what it gives.
/// </summary>
[CreateAssetMenu(menuName = "Data/IapItem")]
public class IapItem : ScriptableObject
{
	public string Name;
	public float Price;
	public int Ruby;
	public int OneBall;
	public int RaiseDam;
	public int OneCol;
	public int Lightning;
	public int Multi;
	public int Undo;
}
