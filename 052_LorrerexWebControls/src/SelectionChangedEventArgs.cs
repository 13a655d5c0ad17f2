/*
 * Carries the list of posted selection values to SelectChanged handlers, returning the same list.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Web.Controls {
	public class SelectionChangedEventArgs : EventArgs {
		private readonly List<string> _lst;

		public SelectionChangedEventArgs(List<string> lst) {
			_lst = lst;
		}

		public List<string> Values { get { return _lst; } }
	}
}
