/*
 * Declares contracts for an observable value and for an int-indexed preference array that raises
 * change events.
 */
using System;

public interface IObservable<T>
{
	 T Get();
	void addObserver(Action<T> act);
	void removeObserver(Action<T> act);
}

public interface IPlayerPreferenceArrayInt
{
	 event Action<int, int> onchange;
	 void addOnChange(Action a);
	int this[int index] { get; set; }
}
