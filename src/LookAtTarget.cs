/*
 * Turns this object to face m_Target when LookAtNow is called. It logs and does nothing if Start
 * has not yet cached the transform or if no target is set.
 */
using UnityEngine;


/// <summary>
/// Always looks at target object
/// </summary>
public class LookAtTarget : MonoBehaviour
{

		[SerializeField] GameObject m_Target;
		Transform _self;

		void SetTarget (GameObject a_target)
		{
			m_Target = a_target;
		}

		void Start ()
		{
				_self = transform;
		}

		void LookAtNow ()
		{
				if (_self == null) {
						DebugUtils.Log ("self null ", 14, DebugCategory.ALL);
						return;
				}

				if (m_Target == null) {
						DebugUtils.Log ("m_Target null ", 14, DebugCategory.ALL);
						return;
				}

				_self.LookAt (m_Target.transform);
		}

}
