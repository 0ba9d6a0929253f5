/*
 * Contract for objects that load their state from a SaveData and save it back.
 */
using UnityEngine;

namespace VALVINOR.PlayerPrefsManagement
{
	public interface ISaveLoad {

		void load(SaveData iSaveData);
		
		void save(SaveData iSaveData);

	}
}
