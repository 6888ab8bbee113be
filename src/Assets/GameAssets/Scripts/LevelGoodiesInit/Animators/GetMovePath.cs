/*
 * Produces point lists that curve from a start to an end position by sampling Bézier curves with
 * nested Vector3.Lerp calls. The coin and diamond paths use a random quadratic control point
 * placed by ParticleMoveType and a random rate, so repeated calls differ. CustomMovePath takes two
 * middle points for a cubic curve. Each call returns a new list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetMovePath
{
    /// <summary>
    /// 获取金币运动轨迹
    /// </summary>
    public static List<Vector3> GetCoinsMovePath(Vector3 startPos, Vector3 endPos,ParticleMoveType type = ParticleMoveType.LeftUp)
    {
        // Only x and y are kept, so these paths lie in the z = 0 plane whatever depths were
        // passed.
        Vector3 startPoint = new Vector3(startPos.x, startPos.y);
        Vector3 endPoint = new Vector3(endPos.x, endPos.y);
        // Half the start-to-end distance scales every control-point offset, so longer flights bend
        // more.
        float dis = Vector3.Distance(startPoint, endPoint) / 2;
        //算出中点
        float centerX = (startPoint.x + endPoint.x) / 2;
        float centerY = (startPoint.y + endPoint.y) / 2;
        //用一定的算法生成一个二阶贝塞尔曲线控制点
        float posX = 0f;
        float posY = 0f;
        // LeftUp places the control point left of and above the midpoint, RightUp right of and
        // above it by less, and Circle anywhere in a square of side dis around it.
        switch (type)
        {
            case ParticleMoveType.LeftUp:
                posX = centerX+UnityEngine.Random.Range(-dis, -dis/4);
                posY = centerY+UnityEngine.Random.Range(dis, dis/4);
                break;
            case ParticleMoveType.RightUp:
                posX = centerX+UnityEngine.Random.Range(dis/2, dis/4);
                posY = centerY+UnityEngine.Random.Range(dis/2, dis/4);
                break;
            case ParticleMoveType.Circle:
                posX = centerX+UnityEngine.Random.Range(-dis/2, dis/2);
                posY = centerY+UnityEngine.Random.Range(-dis/2, dis/2);
                break;
            default:
                posX = centerX+UnityEngine.Random.Range(-dis, -dis/4);
                posY = centerY+UnityEngine.Random.Range(dis, dis/4);
                break;
        }
        //控制点
        Vector2 controlPoint = new Vector2(posX, posY);
        List<Vector3> points = new List<Vector3>();
        //25到50之间取随机数
        float num = UnityEngine.Random.Range(25f, 50f);
        // Lerp clamps t = i / num at 1, so with num = 40 entries 0 to 39 trace the curve and
        // entries 40 to 99 all equal endPoint.
        for (int i = 0; i < 100; i++)
        {
            Vector3 Point = Vector3.Lerp(startPoint, controlPoint, (i / num));
            Vector3 Point2 = Vector3.Lerp(controlPoint, endPoint, (i / num));
            Vector3 Point3 = Vector3.Lerp(Point, Point2, (i / num));
            points.Add(Point3);
        }
        for (int i = 1; i < points.Count; i++)
        {
            // A lerp at t = 1 returns its second argument, so this shifts entries one place
            // earlier, dropping startPoint and repeating the last entry.
            points[i - 1] = Vector3.Lerp(points[i - 1], points[i], 1);
        }
        return points;
    }
    /// <summary>
    /// 获取钻石运动轨迹
    /// </summary>
    public static List<Vector3> GetDiamondsMovePath(Vector3 startPos, Vector3 endPos,ParticleMoveType type = ParticleMoveType.LeftUp)
    {
        Vector3 startPoint = new Vector3(startPos.x, startPos.y);
        Vector3 endPoint = new Vector3(endPos.x, endPos.y);
        float dis = Vector3.Distance(startPoint, endPoint) / 2;
        //算出中点
        float centerX = (startPoint.x + endPoint.x) / 2;
        float centerY = (startPoint.y + endPoint.y) / 2;
        //用一定的算法生成一个二阶贝塞尔曲线控制点
        float posX = 0f;
        float posY = 0f;
        switch (type)
        {
            case ParticleMoveType.LeftUp:
                // Pushes the control point further left than the coin path does; RightUp has no
                // case here and takes the default.
                posX = centerX+UnityEngine.Random.Range(-3*dis, -3*dis/4);
                posY = centerY+UnityEngine.Random.Range(dis, dis/4);
                break;
            case ParticleMoveType.Circle:
                posX = centerX+UnityEngine.Random.Range(-dis/2, dis/2);
                posY = centerY+UnityEngine.Random.Range(-dis/2, dis/2);
                break;
            default:
                posX = centerX+UnityEngine.Random.Range(-dis, -dis/4);
                posY = centerY+UnityEngine.Random.Range(dis, dis/4);
                break;
        }
        //控制点
        Vector2 controlPoint = new Vector2(posX, posY);
        List<Vector3> points = new List<Vector3>();
        //25到50之间取随机数
        float num = UnityEngine.Random.Range(25f, 50f);
        // Swapped arguments make each entry the curve at 1 - i / num, walked from i = 100 down.
        // With num = 40, the first 61 entries equal startPoint, and the last entry only reaches
        // the point at 39/40, never endPoint.
        for (int i = 100; i > 0; i--)
        {
            Vector3 Point = Vector3.Lerp(controlPoint, startPoint, (i / num));
            Vector3 Point2 = Vector3.Lerp(endPoint, controlPoint, (i / num));
            Vector3 Point3 = Vector3.Lerp(Point2, Point, (i / num));
            points.Add(Point3);
        }
        return points;
    }
    /// <summary>
    /// 自定义运动轨迹
    /// </summary>
    public static List<Vector3> CustomMovePath(Vector3 startPoint, Vector3 centrePointOne, Vector3 centrePointTwo, Vector3 endPoint)
    {
        List<Vector3> pathList = new List<Vector3>();
        pathList.Add(startPoint);
        pathList.Add(centrePointOne);
        pathList.Add(centrePointTwo);
        pathList.Add(endPoint);
        List<Vector3> path = new List<Vector3>();
        //取300个点
        for (int i = 0; i < 300; i++)
        {
            // t = i / 100 clamps at 1, so entries 0 to 100 trace the curve and the remaining 199
            // repeat endPoint; z is kept here, unlike in the other two methods.
            Vector3 point = Vector3.Lerp(pathList[0], pathList[1], i / 100.0f);
            Vector3 point2 = Vector3.Lerp(pathList[1], pathList[2], i / 100.0f);
            Vector3 point3 = Vector3.Lerp(pathList[2], pathList[3], i / 100.0f);
            Vector3 point4 = Vector3.Lerp(point, point2, i / 100.0f);
            Vector3 point5 = Vector3.Lerp(point2, point3, i / 100.0f);
            Vector3 point6 = Vector3.Lerp(point4, point5, i / 100.0f);
            path.Add(point6);
        }
        return path;
    }
}
