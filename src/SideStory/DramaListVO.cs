/*
 * Holds a list of DramaVO entries and a separate integer count.
 */
using System.Collections.Generic;

public class DramaListVO
{
    public List<DramaVO> Dramas;
    public int DramaCount;
}
