/*
 * Process-wide holder for a list of indexes and a list of percentage strings, reached through
 * instanceCreation. The Set methods replace the contents in place, and the Return methods hand
 * back the stored lists themselves. So a caller's reference sees later Set calls, and its own
 * edits change the stored data. The Show methods display each entry in a message box.
 */
using System.Collections.Generic;
using System.Windows;

namespace FarStat.Business
{
    public class OperationalClass
    {

        /// <summary>
        /// 宣告IndexVariable紀錄InitInformationTable的索引值
        /// </summary>
        private List<int> OpIndex = new List<int>();
        //百分比
        private List<string> Percentage = new List<string>();

        //Singleton
        private static volatile OperationalClass SingltonObject;
        private static object LockingObject = new object();
        /// <summary>
        /// 建構值
        /// </summary>
        private OperationalClass()
        {

        }

        //創建單一實體
        public static OperationalClass instanceCreation()
        {
            // Double-checked locking: the volatile field and the second check under the lock
            // ensure concurrent first calls still create only one instance.
            if (SingltonObject == null)
            {
                lock (LockingObject)
                {
                    if (SingltonObject == null)
                    {
                        SingltonObject = new OperationalClass();
                    }
                }
            }

            return SingltonObject;
        }

        //設定索引值
        public void SetIndex(List<int> index)
        {
            // Clear keeps the same list object, so lists already handed out by ReturnIndex change
            // too.
            if (OpIndex != null)
            {
                OpIndex.Clear();
            }

            foreach (var i in index)
            {
                OpIndex.Add(i);
            }
        }
        //設定百分比
        public void SetPercent(List<string> Percent)
        {
            // Like SetIndex, the stored list object is reused rather than replaced.
            if (Percentage != null)
            {
                Percentage.Clear();
            }

            foreach (var i in Percent)
            {
                Percentage.Add(i);
            }
        }
        //回傳索引值
        public List<int> ReturnIndex()
        {
            return OpIndex;
        }

        //回傳百分比
        public List<string> ReturnPercent()
        {
            return Percentage;
        }
        //顯示索引值
        public void ShowIndex()
        {
            foreach (int i in OpIndex)
            {
                MessageBox.Show(i.ToString());
            }
        }

        public void ShowPercent()
        {
            foreach (string i in Percentage)
            {
                MessageBox.Show(i);
            }
        }
    }
}
