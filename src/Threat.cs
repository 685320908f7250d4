using UnityEngine;

/// <summary>
/// Holds at most 10 threats per scan; later ones are dropped.
/// </summary>
public class Threat
{
	private Dragon[] dragons = new Dragon[10];
	private float[] interests = new float[10];
	private float totalInterest;

	private int count { get; set; }

	//threats' positions weighted by their interest
	public Vector2 Point
	{
		get
		{
			var point = Vector2.zero;
			var liveInterest = 0f;

			for (int d = 0; d < count; d++)
			{
				var dragon = dragons[d];

				// Dead entries are skipped, and the weights of the live ones are renormalised below
				// so that the point stays among them.
				if (dragon == null || dragon.IsAlive == false)
					continue;

				var localInterest = interests[d] / totalInterest;
				var localPoint = dragon.Position * localInterest;

				point += localPoint;
				liveInterest += localInterest;
			}

			return liveInterest > 0f ? point / liveInterest : point;
		}
	}

	//average threatLevel
	public float Interest { get; private set; }

	public void Add(Dragon dragon, float interest)
	{
		if (interest <= 0f || count >= dragons.Length)
			return;

		dragons[count] = dragon;
		interests[count] = interest;
		totalInterest += interest;
		count++;

		Interest = totalInterest / count;
	}

	public void Clear()
	{
		// Only the counter is reset; old references stay in the arrays but sit past count and are
		// never read.
		count = 0;
		Interest = 0f;
		totalInterest = 0f;
	}
}
