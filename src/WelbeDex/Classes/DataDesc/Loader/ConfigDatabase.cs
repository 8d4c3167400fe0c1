using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using ElvaZoEngine.Base;

using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Setting;

/// <summary>
/// The game's config tables. Each table is one JSON file under Data/Config (an array of records,
/// one object a row, keyed by the record's Idx); the fetchers of the records read them from here.
/// </summary>
public class ConfigDatabase : ILoader
{
    private static ConfigDatabase mInstance;

    public static ConfigDatabase Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ConfigDatabase();
            }
            return mInstance;
        }
    }

    /// <summary>Folder of the config tables.</summary>
    public static string ConfigPath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Data", "Config"); }
    }

    private readonly Dictionary<Type, IList> mTables = new Dictionary<Type, IList>();
    private readonly Dictionary<Type, IDictionary> mIndexes = new Dictionary<Type, IDictionary>();
    private readonly System.Random mRandom = new System.Random();

    /// <summary>
    /// The tables that Init loads up front; the others load on their first read.
    /// </summary>
    private static readonly Type[] mPreloadTables =
    {
        typeof(Hero), typeof(Skill), typeof(SkillState), typeof(Item), typeof(Equipment), typeof(Heirloom),
        typeof(Figure), typeof(Chest), typeof(Chapters), typeof(Dungeons), typeof(Building), typeof(Guide),
        typeof(Law), typeof(RandomName),
    };

    public bool Inited { get; private set; }

    public bool Init()
    {
        try
        {
            foreach (Type type in mPreloadTables)
            {
                GetTable(type);
            }
            GameSetting.Instance.Load();
            PvpSetting.Instance.Load();
            Inited = true;
        }
        catch (Exception e)
        {
            LogListener.LogError("ConfigDatabase.Init failed: " + e.Message);
            Inited = false;
        }
        return Inited;
    }

    /// <summary>A random display name of the RandomName table.</summary>
    public string GetRandomName
    {
        get
        {
            int count = RandomName.RandomNameFetcher.GetLength();
            if (count == 0) return string.Empty;
            return RandomName.RandomNameFetcher.GetRandomNameCopy(mRandom.Next(count));
        }
    }

    /// <summary>All rows of the table of T, in file order.</summary>
    public List<T> GetList<T>() where T : class
    {
        return (List<T>)GetTable(typeof(T));
    }

    /// <summary>The row of T whose Idx is idx, or null.</summary>
    public T Get<T>(int idx) where T : class
    {
        GetTable(typeof(T));
        Dictionary<int, T> index = (Dictionary<int, T>)mIndexes[typeof(T)];
        T row;
        return index.TryGetValue(idx, out row) ? row : null;
    }

    private IList GetTable(Type type)
    {
        IList list;
        if (mTables.TryGetValue(type, out list)) return list;

        list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
        IDictionary index = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(int), type));
        string file = Path.Combine(ConfigPath, type.Name + ".json");
        if (File.Exists(file))
        {
            JsonData rows = JsonMapper.ToObject(File.ReadAllText(file));
            FieldInfo idxField = type.GetField("Idx", BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < rows.Count; i++)
            {
                object row = ReadObject(rows[i], type);
                list.Add(row);
                if (idxField != null && idxField.FieldType == typeof(int))
                {
                    index[(int)idxField.GetValue(row)] = row;
                }
            }
        }
        mTables[type] = list;
        mIndexes[type] = index;
        return list;
    }

    /// <summary>Copies every instance field of from into to (arrays and lists are shared).</summary>
    public static void CopyFields(object from, object to)
    {
        for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            if (!type.IsInstanceOfType(to)) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(to, field.GetValue(from));
            }
        }
    }

    /// <summary>Fills a new object of the given type from a JSON object, field by field.</summary>
    public static object ReadObject(JsonData data, Type type)
    {
        object obj = Activator.CreateInstance(type, true);
        Fill(data, obj);
        return obj;
    }

    /// <summary>Sets each public field or settable property of obj named by a key of data.</summary>
    public static void Fill(JsonData data, object obj)
    {
        Type type = obj.GetType();
        foreach (string key in data.Keys)
        {
            FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(obj, ReadValue(data[key], field.FieldType));
                continue;
            }
            PropertyInfo prop = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
            if (prop != null && prop.CanWrite)
            {
                prop.SetValue(obj, ReadValue(data[key], prop.PropertyType));
            }
        }
    }

    private static object ReadValue(JsonData value, Type type)
    {
        if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string)) return value.IsString ? (string)value : value.ToJson();
        if (type.IsEnum)
        {
            if (value.IsString) return Enum.Parse(type, (string)value);
            return Enum.ToObject(type, Convert.ToInt64(Scalar(value)));
        }
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            if (type.GetArrayRank() == 2)
            {
                int rows = value.Count;
                int cols = rows > 0 ? value[0].Count : 0;
                Array grid = Array.CreateInstance(element, rows, cols);
                for (int i = 0; i < rows; i++)
                    for (int j = 0; j < cols && j < value[i].Count; j++)
                        grid.SetValue(ReadValue(value[i][j], element), i, j);
                return grid;
            }
            Array array = Array.CreateInstance(element, value.Count);
            for (int i = 0; i < value.Count; i++) array.SetValue(ReadValue(value[i], element), i);
            return array;
        }
        if (type.IsGenericType && typeof(IList).IsAssignableFrom(type) && type.GetGenericArguments().Length == 1)
        {
            Type element = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            for (int i = 0; i < value.Count; i++) list.Add(ReadValue(value[i], element));
            return list;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            Type keyType = type.GetGenericArguments()[0];
            Type valueType = type.GetGenericArguments()[1];
            IDictionary dict = (IDictionary)Activator.CreateInstance(type);
            foreach (string key in value.Keys)
            {
                object k = keyType.IsEnum ? Enum.Parse(keyType, key) : Convert.ChangeType(key, keyType);
                dict[k] = ReadValue(value[key], valueType);
            }
            return dict;
        }
        if (value.IsObject) return ReadObject(value, type);
        return Convert.ChangeType(Scalar(value), type);
    }

    private static object Scalar(JsonData value)
    {
        if (value.IsInt) return (int)value;
        if (value.IsLong) return (long)value;
        if (value.IsDouble) return (double)value;
        if (value.IsBoolean) return (bool)value;
        return (string)value;
    }
}
