/*
 * Declares void delegate types named BREvent that take zero to three generically typed parameters.
 */
using UnityEngine;

namespace VALVINOR{
	namespace Events {
		public delegate void BREvent();
		public delegate void BREvent <T>(T iParam);
		public delegate void BREvent <T0,T1>(T0 iParam0, T1 iParam1);
		public delegate void BREvent <T0,T1,T2>(T0 iParam0, T1 iParam1, T2 iParam2);
	}
}
