using System;
using SolvoTix;
using UnityEngine;
using Debug = SolvoTix.CDebug;

namespace CraftingDead
{
	/// <summary>
	/// Base class combining following features:
	/// <para>1) Logging</para>
	/// </summary>
	public class CMonoBehaviour : MonoBehaviour
	{
		#region Debug

		/// <summary>
		/// Type safe version for <see cref="UnityEngine.Debug"/>.
		/// </summary>
		public void Log( object message )
		{
			Debug.Log( message, this );
		}

		/// <summary>
		/// Type safe version for <see cref="UnityEngine.Debug"/>.
		/// </summary>
		public void LogWarning( object message )
		{
			Debug.LogWarning( message, this );
		}

		/// <summary>
		/// Type safe version for <see cref="UnityEngine.Debug"/>.
		/// </summary>
		public void LogError( object message )
		{
			Debug.LogError( message, this );
		}

		/// <summary>
		/// Type safe version for <see cref="UnityEngine.Debug"/>.
		/// </summary>
		public void LogException( Exception exception )
		{
			Debug.LogException( exception, this );
		}

		#endregion
	}
}
