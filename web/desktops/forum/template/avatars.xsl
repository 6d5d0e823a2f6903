<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/galery">
    <script type="text/javascript">function doSelect(url) { window.opener.SetImage(url); window.close(); }</script>
    <table class="avatars">
      <xsl:for-each select="row">
        <tr><xsl:for-each select="img"><td><a href="{js}"><img src="{imgpath}" alt="{imgname}"/></a><br/><xsl:value-of select="imgname"/></td></xsl:for-each></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
