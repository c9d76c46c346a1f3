/*
 * Keeps sets of registered Animators and FieldMovers and freezes or resumes them together. StopAll
 * zeroes animator speeds, saving each nonzero speed so that StartAll can restore it. PauseAll and
 * UnpauseAll touch only the movers.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationController : MonoBehaviour 
{
	[HideInInspector]
	public HashSet<Animator> animators = new HashSet<Animator>();
	[HideInInspector]
	public HashSet<FieldMover> fieldMovers = new HashSet<FieldMover>();
	/// <summary>
	/// The last nonzero speed per animator. StartAll leaves an animator without an entry at its
	/// current speed.
	/// </summary>
	private Dictionary<Animator, float> values = new Dictionary<Animator, float>();

    public void Register(Animator animator)
	{
		animators.Add(animator);
	}
	public void Register(FieldMover mover)
	{
		fieldMovers.Add(mover);
	}

	/// <summary>
	/// Speeds are saved before zeroing so StartAll can bring back each animator's own speed; an
	/// animator already stopped keeps the speed saved before.
	/// </summary>
	public void StopAll()
	{
		removeDeleted();
		foreach (Animator a in animators)
		{
			if (a.speed != 0)
				values[a] = a.speed;
			a.speed = 0;
		}
		foreach (FieldMover fm in fieldMovers)
		{
			fm.Stop();
		}
	}

	public void PauseAll()
	{
		foreach (FieldMover fm in fieldMovers)
		{
			fm.Stop();
		}
	}

	public void UnpauseAll()
	{
		foreach (FieldMover fm in fieldMovers)
		{
			fm.Start();
		}
	}

	public void StartAll()
	{
		removeDeleted();
		foreach (Animator a in animators)
		{
			if (values.ContainsKey(a))
				a.speed = values[a];
		}
		foreach (FieldMover fm in fieldMovers)
		{
			fm.Start();
		}
	}

	/// <summary>
	/// Unity's == null is true for destroyed objects, so entries whose objects were removed from
	/// the scene are dropped. Both sets are replaced rather than edited while being iterated.
	/// </summary>
	private void removeDeleted()
	{
		HashSet<Animator> cleaned = new HashSet<Animator>();
		HashSet<FieldMover> cleanedFM = new HashSet<FieldMover>();
		foreach (Animator a in animators)
		{
			if (a != null)
				cleaned.Add(a);
		}
		foreach (FieldMover fm in fieldMovers)
		{
			if (fm != null)
				cleanedFM.Add(fm);
		}
		animators = cleaned;
		fieldMovers = cleanedFM;
	}
}
