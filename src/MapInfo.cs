/*
 * Holds map data in two layers: serializable Json classes whose one-letter fields mirror the
 * stored format, and read-only runtime classes built from them. MapInfo converts each
 * MapObjectInfo.Json in turn, and MapObjectInfo copies index, position and angle.
 */
using UnityEngine;
using System;

public class MapInfo
{
    [Serializable]
    public class Json
    {
        [SerializeField]
        float r;

        [SerializeField]
        Vector2[] s;

        [SerializeField]
        MapObjectInfo.Json[] o;

        public float Radius
        {
            get => r;
            set => r = value;
        }

        public Vector2[] Spawners
        {
            get => s;
            set => s = value;
        }

        public MapObjectInfo.Json[] Resources
        {
            get => o;
            set => o = value;
        }
    }

    public readonly float Radius;

    public readonly Vector2[] Spawners;

    public readonly MapObjectInfo[] Resources;

    public MapInfo(Json json)
    {
        Radius = json.Radius;
        // Spawners refers to the same array as the Json object, so edits to that array's elements
        // also appear here.
        Spawners = json.Spawners;

        // json.Resources must be non-null, and an empty array gives an empty Resources.
        Resources = new MapObjectInfo[json.Resources.Length];
        int count = Resources.Length;

        for (int i = 0; i < count; ++i)
            Resources[i] = new MapObjectInfo(json.Resources[i]);
    }
}

[Serializable]
public class MapObjectInfo
{
    [Serializable]
    public class Json
    {
        [SerializeField]
        int i;

        [SerializeField]
        Vector2 p;

        [SerializeField]
        float a;

        public int Index
        {
            get => i;
            set => i = value;
        }

        public Vector2 Position
        {
            get => p;
            set => p = value;
        }

        public float Angle
        {
            get => a;
            set => a = value;
        }
    }

    public readonly int Index;

    public readonly Vector2 Position;

    public readonly float Angle;

    public MapObjectInfo(Json json)
    {
        Index = json.Index;
        Position = json.Position;
        Angle = json.Angle;
    }
}
