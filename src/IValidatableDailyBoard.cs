/*
 * Checks whether a date is valid relative to today's date.
 */
using System;

public interface IValidatableDailyBoard
{
	bool IsValidDate(DateTime today, DateTime date);
}
