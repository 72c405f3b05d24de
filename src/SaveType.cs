/*
 * Pairs a saved object with the name it is stored under.
 */
using UnityEngine;

public class SaveType
{
    public object objectSaved;
    public string nameInFile;

    public SaveType(object _objectSaved, string _nameInFile)
    {
        objectSaved = _objectSaved;
        nameInFile = _nameInFile;
    }
}
