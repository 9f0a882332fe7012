/*
 * Copies the rows of a DataSet's first table that match a filter expression into a new
 * single-table DataSet.
 */
using System;
using System.Data;

namespace Jalnero.Lib.Utility.DataTypeHelper
{
    public class clsDataset
    {
        //按条件筛选数据集第一个表的行，返回新的数据集
        public static DataSet GetDSSelect(DataSet dsInput, string strWhere)
        {
            DataSet dsReturn = new DataSet();
            try
            {
                // Clone copies only the schema, so the imported rows fit the new table's columns.
                DataTable dtSelect = dsInput.Tables[0].Clone();
                // An empty filter string makes Select return every row.
                foreach (DataRow drEach in dsInput.Tables[0].Select(strWhere))
                {
                    dtSelect.ImportRow(drEach);
                }
                dsReturn.Tables.Add(dtSelect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsReturn;
        }
    }
}
