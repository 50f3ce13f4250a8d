/*
 * Called with the id of the item picked from a shop list.
 */
public delegate void ListSelectionDelegate(string id);
