/*
 * Manages the per-employee rates in clm_def_mileage. GetMileage lists them for active employees,
 * joined to their names. Three getters each read a single rate for one employee, and Update writes
 * all rates from a dictionary built by the caller. Refresh adds zero-rate rows for active
 * employees who have none, since the list join would otherwise leave those employees out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class MileageAdapter : BaseAdapter{
        Dictionary<string, Object> dict = null;
        string sWhere;
        
        public class Query { }
        public class Parameter
        {
            public Query Query = default(Query);
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }

        #region "List Mileage"
        /// <summary>
        /// Active means a null termination date or one on or after the database's current date. The
        /// result is stored in dbDataSet under the table name the caller gives.
        /// </summary>
        public System.Data.DataTable GetMileage(ref DbUtil.DbConnect DbConn, string sTableName)
        {
            string sSql = "select m.emp_no,e.emp_name,m.car_mileage,m.moto_mileage,m.bus_fare,m.plate_number from " +
                "clm_def_mileage m, employee e where m.emp_no = e.emp_no and ( e.termination_date is null or e.termination_date >= CURDATE() )";

            if (!DbConn.OpenTable(sSql,false, sTableName))
                return null;
            else return DbConn.dbDataSet.Tables[sTableName];
        }
        #endregion

        #region "Car Mileage"
        public double GetCarMileage(ref DbUtil.DbConnect DbConn, string emp_no) {
            double dCarMileage = 0.0;
            // The employee number is placed in a quoted literal with quotes doubled, and null is
            // treated as empty. The result starts at 0.0, so it stays 0.0 unless ExecuteScalar
            // writes a value.
            string sSql = "select car_mileage from clm_def_mileage where emp_no = '" + (emp_no ?? string.Empty).Replace("'", "''") + "'";

            DbConn.ExecuteScalar(sSql, false, ref dCarMileage);

            return dCarMileage;
        }
        #endregion

        #region "Motor Mileage"
        public double GetMotorMileage(ref DbUtil.DbConnect DbConn, string emp_no) {
            double dMotorMileage = 0.0;
            string sSql = "select moto_mileage from clm_def_mileage where emp_no = '" + (emp_no ?? string.Empty).Replace("'", "''") + "'";

            DbConn.ExecuteScalar(sSql, false, ref dMotorMileage);

            return dMotorMileage;
        }
        #endregion

        #region "Bus Fare"
        public double GetBusFare(ref DbUtil.DbConnect DbConn, string emp_no)
        {
            double dBusFare = 0.0;
            string sSql = "select bus_fare from clm_def_mileage where emp_no = '" + (emp_no ?? string.Empty).Replace("'", "''") + "'";

            DbConn.ExecuteScalar(sSql, false, ref dBusFare);

            return dBusFare;
        }
        #endregion

        #region "Edit"
        /// <summary>
        /// param must supply car_mileage, moto_mileage, bus_fare, plate_number and emp_no under
        /// those exact names.
        /// </summary>
        public bool Update(ref DbUtil.DbConnect DbConn, Dictionary<string,Object> param)
        {
            string sSql = "update clm_def_mileage set car_mileage = " + DbConn.ParamSyntax + "car_mileage,moto_mileage = " + DbConn.ParamSyntax + "moto_mileage" +
                ",bus_fare = " + DbConn.ParamSyntax + "bus_fare,plate_number = " + DbConn.ParamSyntax + "plate_number where emp_no = " + DbConn.ParamSyntax + "emp_no";

            return DbConn.ExecuteNonQuery(sSql, false, param);
        }
        #endregion

        #region "Refresh"
        public bool Refresh(ref DbUtil.DbConnect DbConn)
        {
            // New rows get 0 for car_mileage, bus_fare and moto_mileage, and plate_number is not
            // set. Employees already in the table are skipped, so repeated calls never add a
            // second row for the same employee.
            string sSql = "insert into clm_def_mileage (emp_no,car_mileage,bus_fare,moto_mileage)\r\n" +
                            "select emp_no,0,0,0 from employee where emp_no not in \r\n" +
                            "(\r\n" +
                            "select emp_no from clm_def_mileage\r\n" +
                            ")  and ( termination_date is null or termination_date >= CURDATE() )";

            return DbConn.ExecuteNonQuery(sSql, false);
        }
        #endregion
       
    }

}
