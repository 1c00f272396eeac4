/*
 * Reads tab-separated rows of name, id and parent id from Assets/CN_provinceOrigin.txt, renumbers
 * both ids through a fixed lookup table, and writes the rows back out tab-separated to
 * CN_province.txt in the Unity data folder. beautify runs load, then the renumbering loop, then
 * save, in that order. The rows and the results are kept in static lists that beautify fills and
 * save reads. The lists are not cleared between calls, so each further call appends to what is
 * already there.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class CN_ProvinceBeautifier
{
    /// <summary>
    /// Filled by load. Each entry holds the three split fields in the order name, id, parent id.
    /// </summary>
    private static List<ProvinceRowData> rowDataList = new List<ProvinceRowData>();
    /// <summary>
    /// Built by beautify in the same order as rowDataList; save writes exactly this list.
    /// </summary>
    public static List<Province> outProvinceData = new List<Province>();

    public static void beautify()
    {
        load();
        for ( int i = 0 ; i < rowDataList.Count ; i++)
        {
            int id = -1;
            // When parsing fails, TryParse sets id to 0 and the -1 start value is lost.
            // idReMapping then passes the 0 through unchanged, so a bad id comes out as 0.
            int.TryParse(rowDataList[i].items[1], out id);
            // For example, a row id of 19 becomes 0 and a row id of 8 becomes 25. A value of -1
            // stays -1.
            int map_id = idReMapping(id);
            int pId = -1;
            int.TryParse(rowDataList[i].items[2], out pId);
            int map_pId = idReMapping(pId);
            // The Province constructor takes id, name, parent id in that order, while the file
            // columns are name, id, parent id.
            outProvinceData.Add(new Province(map_id, rowDataList[i].items[0], map_pId ));
        }
        save();
    }
   


    private static void load()
    {
        // This is a relative path, so it is resolved against the process working directory.
        StreamReader sr = File.OpenText("Assets/CN_provinceOrigin.txt");
        string input;
        while ((input = sr.ReadLine()) != null)
        {
            string[] items = new string[3];
            // Split returns a new array, so the three-slot array from the line above is discarded.
            items = input.Split('\t');
            // The first line that does not split into exactly three tab fields ends loading. This
            // includes an empty line, which splits into one field. Rows read before it are kept,
            // later lines are never read, and beautify still processes and saves what was loaded.
            if (items.Length != 3)
            {
                UnityEngine.Debug.LogWarning("data Err: " + input);
                return;
            }
            ProvinceRowData data = new ProvinceRowData();
            data.items = items;
            rowDataList.Add(data);
        }
    }

    private static void save()
    {

        // In the editor, Application.dataPath is the project's Assets folder. The existing file is
        // overwritten, not appended to.
        string path = Application.dataPath + "/CN_province.txt";
        List<Province> collection = outProvinceData;
        using (StreamWriter outputFile = new StreamWriter(path, false))
        {
            foreach (Province item in collection)
            {
                string output = string.Format("{0}\t{1}\t{2}", item.name, item.id, item.parentId);
                outputFile.WriteLine(output);

            }
        }
    }
    
    /// <summary>
    /// Values up to 0 and above 31 are returned unchanged. Each value from 1 to 31 has its own
    /// branch. The new numbers run from 0 to 22 and from 25 to 32, so 23 and 24 are never produced.
    /// </summary>
    private static int idReMapping( int originId )
    {
        if ( originId <= 0 || originId > 31)
        {
            return originId;
        }
        if ( originId == 19) // 河北
            return 0 ;
        else if (originId == 6) // 山西
            return 1;
        else if (originId == 12) // 內蒙古
            return 2;
        else if (originId == 15) // 遼寧
            return 3;
        else if (originId == 14) // 吉林
            return 4;
        else if (originId == 16) // 黑龍江
            return 5;
        else if (originId == 21) // 江蘇
         return 6;
        else if (originId == 13) // 上海
            return 7;
        else if (originId == 7) // 北京
            return 8;
        else if (originId == 17) // 浙江
            return 9;
        else if (originId == 18) // 安徽
            return 10;
        else if (originId == 5) // 天津
            return 11;
        else if (originId == 23) // 福建
            return 12;
        else if (originId == 22) // 江西
            return 13;
        else if (originId == 24) // 山東
            return 14;
        else if (originId == 25) // 河南
            return 15;
        else if (originId == 27) // 湖南
            return 16;
        else if (originId == 20) // 台灣
            return 17;
        else if (originId == 31) // 重慶
            return 18;
        else if (originId == 1) // 寧夏
            return 19;
        else if (originId == 3) // 甘肅
            return 20;
        else if (originId == 2) // 青海
            return 21;
        else if (originId == 4) // 陝西
            return 22;
        else if (originId == 8) // 貴州
            return 25;
        else if (originId == 9) // 雲南
            return 26;
        else if (originId == 10) // 廣西
            return 27;
        else if (originId == 26) // 海南
            return 28;
        else if (originId == 30) // 廣東
            return 29;
        else if (originId == 28) // 西藏
            return 30;
        else if (originId == 29) // 四川
            return 31;
        else if (originId == 11) // 湖北
            return 32;
        return -1;
    }


}
