/*
 * Event record with title, text, place and three dates, each paired with a mask code; the
 * constructor starts every mask at 4, the code SetDates writes for a cleared date.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Drevo.Contracts;

namespace Drevo
{
	public class Event : EventEntityBase
	{
		public Event()
		{
			DateMask = 4;
			FromDateMask = 4;
			ToDateMask = 4;
		}

		public string Title { get; set; }
		public string Text { get; set; }
		public string Place { get; set;}
		public DateTime Date { get; set; }
		public DateTime ToDate { get; set; }
		public DateTime FromDate { get; set; }
		public int DateMask { get; set; }
		public int ToDateMask { get; set; }
		public int FromDateMask { get; set; }
	}
}
