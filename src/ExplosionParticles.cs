/*
 * Restarts each particle object in turn whenever this object is enabled, spacing them m_play_gap
 * seconds apart, and switches all of them off when disabled.
 */
using UnityEngine;
using System.Collections;

public class ExplosionParticles : MonoBehaviour {

	public GameObject[] m_array_particles;
	public float m_play_gap = 1.0f;

	void OnEnable () {
		StartCoroutine(PlayParticles());
	}

	IEnumerator PlayParticles () {

		for (int i = 0, count = m_array_particles.Length; i < count; i++) {
			// Deactivating first means an object that is already active is activated again.
			m_array_particles [i].SetActive (false);
			m_array_particles [i].SetActive (true);

			yield return new WaitForSeconds (m_play_gap);
		}
	}

	void OnDisable () {
		for (int i = 0, count = m_array_particles.Length; i < count; i++) {
			m_array_particles [i].SetActive (false);
		}
	}
}
