/*
 * Opens and closes gates along the owner's path in order. A gate opens when the owner comes within
 * squared distance 2 of it and closes once the owner is farther than that, with at most one gate
 * open at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateControlHelper {
	public EntityController			ec;
	private List<EntityController>	m_gates;
	private EntityController		m_openedGate;

	public GateControlHelper( EntityController ec ) {
		this.ec = ec;
		m_gates = new List<EntityController>();
	}

	public void AddGatesForPath( List<EntityController> gates ) {
		// Reset empties the old list before the caller's list replaces it; that list is then
		// consumed from the front.
		Reset();
		m_gates = gates;
	}

	public void FixedUpdate() {
		if ( null != m_openedGate ) {
			if ( Vector3.SqrMagnitude( ec.isobody.position - m_openedGate.isobody.position ) > 2 ) {
				m_openedGate.OpenGate( false );
				m_openedGate = null;
			}
		} else if ( m_gates.Count > 0 ) {
			EntityController dec = m_gates[ 0 ];
			if ( Vector3.SqrMagnitude( ec.isobody.position - dec.isobody.position ) < 2 ) {
				m_openedGate = m_gates[ 0 ];
				m_gates.RemoveAt( 0 );
				m_openedGate.OpenGate( true );
			}
		}
	}

	public void Reset() {
		m_gates.Clear();
		if ( null != m_openedGate && Vector3.SqrMagnitude( ec.isobody.position - m_openedGate.isobody.position ) > 2 ) {
			m_openedGate.OpenGate( false );
			m_openedGate = null;
		}
	}

	public void OnDeath() {
		if ( null != m_openedGate ) {
			m_openedGate.OpenGate( false );
			m_openedGate = null;
		}
	}
}
