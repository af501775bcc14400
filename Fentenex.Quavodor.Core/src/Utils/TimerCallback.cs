/*
 * Internal delegate type for timer callbacks that take one object state argument.
 */
using System;
namespace Fentenex.Quavodor.Core.Utils
{
	internal delegate void TimerCallback(Object state);
}
