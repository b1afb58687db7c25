/*
 * Contract for a control that is closed with a choice of whether to dial, and exposes a get-only
 * DialAfterClose flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Microsoft.Phone.Tasks;

namespace FenvoTor
{
	internal interface IWarningBeforeDialingControl
	{
		void PerformClosing(Boolean pDialAfterClose);
		Boolean DialAfterClose { get; }
	}
}
