<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/topics">
    <ul class="related">
      <xsl:for-each select="topic"><li><a href="{link}"><xsl:value-of select="TopicName"/></a> (<xsl:value-of select="PostedDate"/>)</li></xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
