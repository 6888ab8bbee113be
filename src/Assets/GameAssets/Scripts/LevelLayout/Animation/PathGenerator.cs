using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class PathGenerator
{
    /// <summary>
    /// Get a path where object slerp around a point of origin allowing to make an arc from start to end
    /// </summary>
    /// <param name="start">Starting point of the path</param>
    /// <param name="end">Ending point of the path</param>
    /// <param name="sens">Segment count on the path</param>
    public static Vector3[] GenSlerpPath(Vector3 start, Vector3 end, int sens, Vector3 origin = default(Vector3))
    {
        var pas = (float) 1 / (sens + 1);
        var points = new Vector3[sens + 2];
        points[0] = start;
        points[points.Length-1] = end;
        
        // The endpoints are stored before the shift, so they stay exact; only interior samples are
        // slerped relative to origin, giving an arc around it.
        start -= origin;
        end -= origin;
        for (int i = 1; i <= sens; i++)
        {
            var res =  Vector3.Slerp(start, end,  i * pas);
            points[i] = res + origin;
        }
        
        return points;
    }
    
    /// <summary>
    /// Get a path where object slerp around a point of origin allowing to make an arc from start to end
    /// </summary>
    /// <param name="start">Starting point of the path</param>
    /// <param name="end">Ending point of the path</param>
    /// <param name="sens">Segment count on the path</param>
    public static Vector2[] GenSlerpPath(Vector2 start, Vector2 end, int sens, Vector2 origin = default(Vector2))
    {
        var pas = (float) 1 / (sens + 1);
        var points = new Vector2[sens + 2];
        points[0] = start;
        points[points.Length-1] = end;
        
        start -= origin;
        end -= origin;
        for (int i = 1; i <= sens; i++)
        {
            // Slerps through the Vector3 overload with z = 0 and converts back.
            Vector2 res =  Vector3.Slerp(start, end,  i * pas);
            points[i] = res + origin;
        }
        
        return points;
    }

    /// <summary>
    /// Adds a mirrored phantom point at each end so Catmull-Rom also covers the first and last real
    /// segments. Needs at least two points.
    /// </summary>
    private static Vector3[] PathControlPointGenerator(Vector3[] path) {

        Vector3[] suppliedPath;
        Vector3[] vector3s;
        
        const int offset = 2;

        suppliedPath = path;

        //create and store path points:
        vector3s = new Vector3[suppliedPath.Length + offset];
        Array.Copy(suppliedPath, 0, vector3s, 1, suppliedPath.Length);

        //populate calculate path;
        vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
        vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

        //is this a closed, continuous loop? yes? well then so let's make a continuous Catmull-Rom spline!
        if (vector3s[1] == vector3s[vector3s.Length - 2]) {
            Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
            Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
            tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
            tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
            vector3s = new Vector3[tmpLoopSpline.Length];
            Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
        }

        return (vector3s);
    }
    
    public static List<Vector3> GetSmoothPoints(Vector3[] points, int smooth = 8) {
        
        // A single point cannot be interpolated, so it comes back as a one-element copy.
        if (points.Length == 1)
        {
            return points.Select(x => x).ToList();
        }
        
        points = PathControlPointGenerator(points);

        List<Vector3> vectorToPath = new List<Vector3>();
        // steps = (n + 2) * smooth. pNum starts at 1, so t = 0 is never sampled and t = 1 is. E.g.
        // 3 points, smooth 8: 5 control points and 40 samples.
        int steps = points.Length * smooth;
        for (int pNum = 1; pNum <= steps; pNum++) {
            float t = (float) pNum / (float) (steps);
            Vector3 val = Interp(points, t);
            vectorToPath.Add(val);
        }
        
        return vectorToPath;
    }

    private static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        // Clamping puts t = 1 on the last section with u = 1. E.g. 5 points: 2 sections; t = 0.75
        // gives currPt 1, u = 0.5.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
        float u = t * (float)numSections - (float)currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        // Catmull-Rom segment: yields b at u = 0 and c at u = 1.
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
