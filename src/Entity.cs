using UnityEngine;

/// <summary>
/// A round body on the map: what cones and AI choices measure against.
/// </summary>
public interface Entity
{
	bool IsAlive { get; }
	Vector2 Position { get; }
	float Radius { get; }
	float SqrRadius { get; }
}
