/*
 * Contract for XML-backed types: Import and Export report success as a bool, and GetXml supplies
 * the source TextAsset.
 */
using UnityEngine;

namespace VALVINOR.XML{
	public interface IXMLImport {
		
		bool Import();
		bool Export();
		
		TextAsset GetXml();
	}
}
