/*
 * Marks properties with the DataNode attribute; Init finds the target's public properties carrying
 * it and sets each to a new default-constructed instance of its type, recursing into that instance
 * so its own marked properties are filled too.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class DataNode : Attribute
{
    public DataNode()
        : base()
    {
    }

    public static void Init(object target)
    {
        var properties = target.GetType().GetProperties();
        List<PropertyInfo> set_list = new List<PropertyInfo>();

        for (int i = 0, count = properties.Length; i < count; i++)
        {
            if (properties[i].GetCustomAttributes(typeof(DataNode), true).Length > 0)
            {
                set_list.Add(properties[i]);
            }
        }

        for (int i = 0, count = set_list.Count; i < count; i++)
        {
            // The property type needs a public parameterless constructor, or CreateInstance
            // throws.
            var value = Activator.CreateInstance(set_list[i].PropertyType);
            Init(value);    // for recursive
            set_list[i].SetValue(target, value, null);
        }
    }

    private static object GetValueSafe(PropertyInfo self, object obj, object[] index)
    {
        return self.GetValue(obj, index);
    }
}
