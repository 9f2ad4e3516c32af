/*
 * Builds a list of objects of type T from a DataTable by copying each row's column values onto T's
 * public properties whose names match the column names. Properties are read once by reflection.
 * Each row then gets its own new instance, filled property by property, so the result has one item
 * per row in row order. Columns with no matching property are ignored. Properties with no matching
 * column keep their default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;


namespace NH.Data
{
    public static class MyConvert
    {
         public static List<T> ToList<T>(this DataTable dt)
         where T:class,new()
         {   
                   // The property list is fetched once here and reused for every row.
                   Type t=typeof(T);
                   PropertyInfo[] pi = t.GetProperties();
                    List<T> list = new List<T>();
                    string name = string.Empty;
                    T model;
                    object val;
                   foreach (DataRow row in dt.Rows ){
                       model = new T();
                       foreach(PropertyInfo p in pi ){
                            name = p.Name ;
                            // DataTable column lookup by name ignores case, so a property Id also
                            // matches a column named id.
                            if (dt.Columns.Contains(name))
                            {
                                // Read-only properties are skipped, since SetValue would throw on
                                // a property with no setter.
                                if(p.CanWrite==false){
                                   continue;
                                }
                                  val = row[name];
                                    // A database null leaves the property at the value the new
                                    // instance already holds, such as 0 for an int or null for a
                                    // string.
                                    if (val == DBNull.Value)
                                    {
                                        continue;
                                    }
                                    if (p.PropertyType == typeof(string))
                                    {
                                        p.SetValue(model, val.ToString(), null);
                                        continue;
                                    }
                                    // Int, DateTime, float and double values go through their
                                    // string form and are parsed. For example, a long column value
                                    // 42 becomes "42" and then int 42. Text that doesn't parse
                                    // throws and aborts the whole conversion.
                                    if (p.PropertyType == typeof(int) || p.PropertyType == typeof(int?))
                                    {
                                        p.SetValue(model, int.Parse(val.ToString()), null);
                                        continue;
                                    }
                                    if (p.PropertyType == typeof(DateTime?) || p.PropertyType == typeof(DateTime))
                                    {
                                        p.SetValue(model, DateTime.Parse(val.ToString()), null);
                                        continue;
                                    }
                                    if (p.PropertyType == typeof(float))
                                    {
                                        p.SetValue(model, float.Parse(val.ToString()), null);
                                        continue;
                                    }
                                    if (p.PropertyType == typeof(double))
                                    {
                                        p.SetValue(model, double.Parse(val.ToString()), null);
                                        continue;
                                    }
                                    // Any other property type gets the raw column value, so the
                                    // value's runtime type must already be assignable to the
                                    // property, or SetValue throws.
                                    p.SetValue(model, val, null);
                           }
                       }
                       list.Add(model); 
                   }
                  return list; 
          }

    }
}
