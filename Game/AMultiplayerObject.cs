using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// An object shared by the players of an online game: each player has a copy, one player owns it,
/// and a remote call runs on every copy.
/// </summary>
public abstract class AMultiplayerObject : MonoBehaviour
{
	public int Id { get; private set; }

	/// <summary>
	/// Player id of the owner.
	/// </summary>
	public int OwnerId { get; set; }

	public bool IsMyObject
	{
		get { return OwnerId == Game.PlayerId; }
	}

	protected static PhotonMultiplayerGame Game
	{
		get { return GameManager.Instance.server.MultiplayerGame; }
	}

	/// <summary>
	/// Makes an object owned by this player from the prefab, with the component of the type named,
	/// and has the other players make their copies.
	/// </summary>
	public static AMultiplayerObject InstantiateMultiplayerObject(string prefabName, string typeName)
	{
		var created = CreateObject(Game.NextObjectId(), prefabName, typeName, Game.PlayerId);
		Game.SendInstantiate(created.Id, prefabName, typeName);
		return created;
	}

	internal static AMultiplayerObject CreateObject(int id, string prefabName, string typeName, int ownerId)
	{
		var go = (GameObject)Instantiate(Resources.Load<GameObject>(prefabName));
		go.name = prefabName;
		Type type = typeof(AMultiplayerObject).Assembly.GetType(typeName);
		var created = (AMultiplayerObject)(go.GetComponent(type) ?? go.AddComponent(type));
		created.Id = id;
		created.OwnerId = ownerId;
		Game.MultiplayerObjects.Add(created);
		return created;
	}

	/// <summary>
	/// This player becomes the owner, on every copy.
	/// </summary>
	public void SetOwnerToPlayer()
	{
		OwnerId = Game.PlayerId;
		Game.SendOwner(Id);
	}

	/// <summary>
	/// Runs the method of that name here and on the other players' copies.
	/// </summary>
	public void CallRemoteFunction(string function, params object[] args)
	{
		Call(function, args);
		Game.SendRemoteCall(Id, function, args);
	}

	internal void Call(string function, object[] args)
	{
		MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(m => m.Name == function && m.GetParameters().Length == args.Length);
		if (method == null)
		{
			Debug.LogError(string.Format("{0} has no remote function {1}", GetType().Name, function));
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[args.Length];
		for (int i = 0; i < args.Length; i++)
			values[i] = args[i] == null || parameters[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], parameters[i].ParameterType);
		try
		{
			method.Invoke(this, values);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	protected virtual void OnDestroy()
	{
		if (GameManager.Instance != null && GameManager.Instance.server != null)
			Game.MultiplayerObjects.Remove(this);
	}
}
