using UnityEngine;

/// <summary>
/// Base for view cones: checks whether a circular entity falls inside a sector of given radius and
/// field of view, facing the transform's up.
/// </summary>
public abstract class Cone : MonoBehaviour
{
	[SerializeField]
	private Color m_DebugColor = Color.white;

	private Color debugColor => m_DebugColor;

	private Dragon m_Dragon;//cone's dragon

	protected Dragon dragon
	{
		get
		{
			if (m_Dragon == null)
				m_Dragon = GetComponentInParent<Dragon>();

			return m_Dragon;
		}
	}

	protected Vector2 position => transform.position;
	protected Vector2 direction => transform.up;

	private float m_Radius;
	protected float radius
	{
		get => m_Radius;
		set
		{
			m_Radius = value;

			//FOV can extend a bit
			value *= 1.5f;
			maxDistance = value * value;
		}
	}
	private float maxDistance { get; set; }//for cone -> target'c center

	protected float fov { get; set; }

	public bool Inside(Entity entity)
	{
		if (entity.IsAlive == false)
			return false;

		var direction = entity.Position - position;
		var sqrDistance = direction.sqrMagnitude;//dragon's c -> target's c
	
		//target very far away?
		if (sqrDistance >= maxDistance)
			return false;

		//entity too close?
		if (entity.SqrRadius >= sqrDistance)
			return true;

		//cache
		var distance = Mathf.Sqrt(sqrDistance);//dragon's c -> target's c
		var angleE = Vector2.Angle(this.direction, direction);//angle between [dragon's up] & [dragon's c -> target's c]

		//target in the middle?
		if (angleE <= fov * 0.5f)
			//I use radius instead of fov because I need to include some area from the [getBetter_part1]
			return distance - entity.Radius <= radius;

		//is it even in the top part?
		if (angleE <= fov * 0.5f + 90f)
		{
			// Past the cone's edge, the perpendicular distance from the target's centre to the
			// edge ray tells whether its circle still crosses the edge.
			var getBetter_angle = angleE - fov * 0.5f;
			var getBetter_height1 = Mathf.Sin(Mathf.Deg2Rad * getBetter_angle) * distance;

			if (getBetter_height1 > entity.Radius) //we can be sure that the target is not visible
				return false;

			// Half-chord where the edge ray cuts the target's circle; subtracting it measures
			// reach to the circle's near surface.
			var getBetter_height0 = Mathf.Sqrt(entity.SqrRadius - getBetter_height1 * getBetter_height1);//be better at circues as targets

			//I want to count "Position" to be at the coneHeight as well, so let's count the height from its surface
			return distance - getBetter_height0 <= radius;
		}

		//target [behind dragon's back]
		return false;
	}
}
