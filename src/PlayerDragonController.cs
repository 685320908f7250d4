using UnityEngine;

/// <summary>
/// Steers the user's dragon: the direction is the drag from where the touch began. Releasing keeps
/// the last direction.
/// </summary>
public class PlayerDragonController : DragonController
{
	private Vector2 origin { get; set; }

	private void Update()
	{
		if (OwnInput.JustTouched)
		{
			origin = OwnInput.Position;
			return;
		}

		if (OwnInput.IsTouching && !OwnInput.JustReleased)
		{
			Direction = OwnInput.Position - origin;
		}
	}
}
