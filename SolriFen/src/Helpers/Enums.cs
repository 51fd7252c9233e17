/*
 * Groups the app's enums and small index-to-label classes. Each label class stores an id given to
 * its constructor, 0 by default, and GetValue returns the string at that position in its own list,
 * so list order fixes what each id means: e.g. new KKTType(3).GetValue() returns the fourth entry.
 * Construction accepts any int, but an id outside the list makes GetValue throw
 * ArgumentOutOfRangeException. TypePay differs: GetValue returns the raw id, and its string fields
 * are fixed codes not selected by it.
 */
using System;
using System.Collections.Generic;

namespace SolriFen.Helpers
{
  public class Enums
  {
    /// <summary>
    /// Values take implicit numbers from 0 in declaration order, so inserting a member shifts the
    /// numbers of all members after it.
    /// </summary>
    public enum DialogResult
    {
      OK,
      CANCEL,
      ERROR
    }

    public enum DeviceDialogResult
    {
      ADD,
      UPDATE,
      CANCEL
    }

    public class TypeNavigationService
    {
      /// <summary>
      /// Created per instance; appending labels keeps existing ids valid, while inserting or
      /// reordering changes what earlier ids return.
      /// </summary>
      public List<String> NAVIGATION_SERVICE = new List<String> { "Яндекс: Карты", "Яндекс: Навигатор", "Google", "2GIS" };
      private readonly int id;

      public TypeNavigationService(int id)
      {
        this.id = id;
      }

      public TypeNavigationService()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return NAVIGATION_SERVICE[id];
      }

    }
    
    public class DeliveriesOrderBy
    {
      public List<String> DELIVERY_ORDERS = new List<String> { "Приоритет", "Время начала доставки"};
      private readonly int id;

      public DeliveriesOrderBy(int id)
      {
        this.id = id;
      }

      public DeliveriesOrderBy()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return DELIVERY_ORDERS[id];
      }
    }

    public class DocWithFiscalTags
    {
      public List<String> FISCAL_DOCS = new List<String> { "Обычный", "Спрашивать", "Фискальный"};
      private readonly int id;

      public DocWithFiscalTags(int id)
      {
        this.id = id;
      }

      public DocWithFiscalTags()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return FISCAL_DOCS[id];
      }
    }

    public class TypePayDefault
    {
      public List<String> PAY_DEFAULT = new List<String> { "Оплата наличными", "Безналичная оплата", "Смешанная оплата", "Предоплата (аванс)", "Постоплата (кредит)", "Иная форма оплаты"};
      private readonly int id;

      public TypePayDefault(int id)
      {
        this.id = id;
      }

      public TypePayDefault()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return PAY_DEFAULT[id];
      }
    }

    public class TypePay
    {
      private readonly int id;
      public readonly String CASH = "CASH";
      public readonly String CARD = "CARD";
      public readonly String MIX = "MIX";
      public readonly String PREPAY = "PREPAY";
      public readonly String POSTPAY = "POSTPAY";
      public readonly String OTHER_FORM = "OTHER_FORM";

      public TypePay(int id)
      {
        this.id = id;
      }

      /// <summary>
      /// Returns the id as is; no list is consulted, so any int comes back unchanged.
      /// </summary>
      public int GetValue()
      {
        return id;
      }
    }

    /// <summary>
    /// Filled by PCInfo.getOperatingSystemType from Environment.OSVersion.Platform.
    /// </summary>
    public enum OSType
    {
      Windows,
      MacOS,
      Linux,
      Other
    }

    public class DeviceVendor
    {
      /// <summary>
      /// Sixteen labels, so valid ids run from 0 to 15.
      /// </summary>
      public List<String> DEVICE_DEFAULT = new List<String> { "Universal", "Honeywell", "Honeywell 70e", "Motorola", "Motorola ET1", "PointMobile", "Smart.Droid", "MobileBase", "DataLogic", "Reckon", "Cipher", "iData", "Cruiser", "MPTIC", "Urovo", "SpeedData"};
      private readonly int id;

      public DeviceVendor(int id)
      {
        this.id = id;
      }

      public DeviceVendor()
      {
        this.id = 0;
      }
      
      public String GetValue()
      {
        return DEVICE_DEFAULT[id];
      }
    }

    public class DevicePay
    {
      /// <summary>
      /// Eight labels, so valid ids run from 0 to 7.
      /// </summary>
      public List<String> DEVICE_DEFAULT = new List<String> { "Нет", "Эмулятор", "Атол 60Ф", "PayMe","PAX D200", "Ingenico ICMP", "2Can", "PAX A930 (POSCENTER BANK-Ф)" };
      private readonly int id;

      public DevicePay(int id)
      {
        this.id = id;
      }

      public DevicePay()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return DEVICE_DEFAULT[id];
      }
    }

    public class KKTType
    {
      /// <summary>
      /// Eight labels, so valid ids run from 0 to 7.
      /// </summary>
      public List<String> KKT_DEFAULT = new List<String> { "Эмулятор", "Атол 11Ф", "Атол 15Ф", "Атол 60Ф", "Атол 150Ф", "Атол(ДТО10)", "PAX A930 (POSCENTER BANK-Ф)", "Атол Online" };
      private readonly int id;

      public KKTType(int id)
      {
        this.id = id;
      }

      public KKTType()
      {
        this.id = 0;
      }

      public String GetValue()
      {
        return KKT_DEFAULT[id];
      }
    }

    /// <summary>
    /// Same implicit numbering as DialogResult; reordering changes the int behind each name.
    /// </summary>
    public enum Licenses
    {
      DEMO,
      OFFLINE,
      ONLINE
    }

    public enum DB_AUTH
    {
      WINDOWS,
      LOGIN_PASSWORD
    }
  }
}
